using System;
using UnityEngine;

namespace Player
{
    // Small helpers that make the placeholder objects the scenes are built of.
    public static class Build
    {
        // A scene root, inactive while the scene is built: Activate it last, so Awake sees the whole scene.
        public static GameObject Root(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        // A GameObject under parent (null: a scene root) with the given components.
        public static GameObject Go(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
            }
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        public static GameObject Go(string name, GameObject parent, params Type[] components)
        {
            return Go(name, parent == null ? null : parent.transform, components);
        }

        // Go placed at a local position.
        public static GameObject At(GameObject go, float x, float y, float z = 0f)
        {
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        // A button as NGUI scenes wire one: a collider to be hit and UIButtonMessage telling target.
        // target null: the click goes to the button's own scripts only.
        public static GameObject Button(string name, GameObject parent, GameObject target, string function = "OnClick", float w = 100f, float h = 40f)
        {
            GameObject go = Go(name, parent, typeof(BoxCollider));
            ((BoxCollider)go.collider).size = new Vector3(w, h, 1f);
            if (target != null)
            {
                UIButtonMessage msg = go.AddComponent<UIButtonMessage>();
                msg.target = target;
                msg.functionName = function;
            }
            return go;
        }

        public static UILabel Label(string name, GameObject parent, string text = "")
        {
            UILabel label = Go(name, parent).AddComponent<UILabel>();
            label.text = text;
            return label;
        }

        public static UISprite Sprite(string name, GameObject parent)
        {
            return Go(name, parent).AddComponent<UISprite>();
        }

        public static UISlider Slider(string name, GameObject parent, GameObject receiver, string function, float value = 0f)
        {
            GameObject go = Go(name, parent, typeof(BoxCollider));
            ((BoxCollider)go.collider).size = new Vector3(200f, 30f, 1f);
            UISlider slider = go.AddComponent<UISlider>();
            slider.sliderValue = value;
            slider.eventReceiver = receiver;
            slider.functionName = function;
            return slider;
        }

        public static UICheckbox Checkbox(string name, GameObject parent, GameObject receiver, string function, bool isChecked = false)
        {
            GameObject go = Go(name, parent, typeof(BoxCollider));
            ((BoxCollider)go.collider).size = new Vector3(40f, 40f, 1f);
            UICheckbox box = go.AddComponent<UICheckbox>();
            box.isChecked = isChecked;
            box.eventReceiver = receiver;
            box.functionName = function;
            return box;
        }

        public static AudioClip Clip(string name, float length = 1f)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = length;
            return clip;
        }
    }
}
