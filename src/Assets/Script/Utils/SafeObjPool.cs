namespace NorvaDex.Utils {

	using System.Collections.Generic;
	using System.Text;
	using System;
	using UnityEngine;

	/// <summary>
	/// Pool for PC & Mobile.
	/// </summary>
	/// <remarks>Print in Console if need.</remarks>
	public sealed class SafeObjPool< T > where T : class {

		#region properties

		private SafeObjPool() {
		}

		/// <summary>
		/// Unity's different platform pool.
		/// </summary>
		static readonly Dictionary< int, List< T > > _POOL = new Dictionary< int, List< T > >();

		static readonly Dictionary< int, int > _SIZE = new Dictionary< int, int >();
		#endregion

		#region public interfaces

		/// <summary>
		/// Get object from pool.
		/// </summary>
		/// <returns>If pool[key] is null or size equal to 0 ,? return default or object :return last element of pool[key], then delete the element.</returns>
		public static T Get( int key ) {
			T result = default( T );
			if ( _POOL.ContainsKey( key ) ) {
				List< T > list = _POOL[key];
				int idx = list.Count - 1;
				if ( idx >= 0 ) {
					result = list[idx];
					list.RemoveAt( idx );
				}
			}
			return result;
		}

		/// <summary>
		/// Gets the pool by key.
		/// </summary>
		/// <returns>The pool, its element has been removed!(If exist).</returns>
		public static List< T > GetPool( int key ) {
			if ( _POOL.ContainsKey( key ) ) return _POOL[key];
			return null;
		}

		/// <summary>
		/// Add object to pool.
		/// </summary>
		public static void Add( int key, T obj ) {
			if ( !_POOL.ContainsKey( key ) ) _POOL.Add( key, new List< T >() );
			List< T > list = _POOL[key];
			if ( list == null ) _POOL.Add( key, new List< T >() );
			if ( !list.Contains( obj ) ) list.Add( obj );
		}

		/// <summary>
		/// Init pool with key's size and clear the list in pool.
		/// </summary>
		/// <returns>true , success<p/> false , false.</returns>
		public static bool Init( int key, int size, bool clearFlag = true ) {
			if ( clearFlag ) Clear( key, clearFlag );

			if ( _SIZE.ContainsKey( key ) )
				_SIZE[key] = size;
			else
				_SIZE.Add( key, size );

			if ( !_POOL.ContainsKey( key ) ) _POOL.Add( key, new List< T >() );
			return true;
		}

		/// <summary>
		/// Collect the pool with key by size.
		/// </summary>
		public static void GC( int key ) {
			if ( _POOL.ContainsKey( key ) ) {
				List< T > list = _POOL[key];
				if ( list != null ) {
					int maxSize = GetSize( key );
					int delCount = list.Count - maxSize;
					int idx = 0;
					while ( delCount-- > 0 ) {
						idx = list.Count - 1;
						_dispose( list[idx] );
						list.RemoveAt( idx );
					}
				}
			}
		}

		/// <summary>
		/// Collect all pool by size.
		/// </summary>
		public static void GC() {

			foreach ( int key in _POOL.Keys ) GC( key );
		}


		/// <summary>
		/// Clear pool with key.
		/// </summary>
		public static void Clear( int key, bool disposeFlag = false ) {

			if ( _POOL.ContainsKey( key ) ) {
				List< T > list = _POOL[key];
				if ( disposeFlag ) foreach ( var i in list ) _dispose( i );
				list.Clear();
			}
		}

		/// <summary>
		/// Clear all pool.
		/// </summary>
		public static void Clear( bool disposeFlag = false ) {

			if ( disposeFlag ) {
				foreach ( List<T> list in _POOL.Values ) {
					foreach ( var i in list ) _dispose( i );
					list.Clear( );
				}
			}
			_POOL.Clear( );
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <returns>The size.</returns>
		public static int GetSize( int key ) {
			if ( _SIZE.ContainsKey( key ) ) return _SIZE[key];
			return int.MaxValue;
		}
		#endregion

		#region private

		/// <summary>
		/// Dispose Function
		/// </summary>
		/// <param name="obj">what you want to dispose.</param>
		private static void _dispose( object obj ) {
			if ( obj != null ) {
				if ( obj is IDisposable ) {
					( (IDisposable)obj ).Dispose();
				} else if ( obj is GameObject ) {
					UnityEngine.Object.Destroy( (GameObject)obj );
				}
			}
		}
		#endregion

		#region public override 
		/// <summary>
		/// Show all keys and child's size.
		/// </summary>
		/// <returns>The string.</returns>
		public static string ToString() {
			StringBuilder builder = new StringBuilder( );
			builder.AppendLine( "=============================\nObjPool : {" );
			foreach ( int key in _POOL.Keys ) {
				List<T> li = _POOL[key];
				builder.AppendLine( key + " : " + li.Count );
			}
			builder.AppendLine( "}" );
			return builder.ToString( );
		}
		#endregion

	}
}
