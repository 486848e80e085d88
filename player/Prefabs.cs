using System;
using UnityEngine;
using B = Player.Build;

namespace Player
{
    // The Resources assets the code loads: the five player motos, the NPC cars and bikes, the police
    // car, the road items, every sound and music clip, and DrawLine's line segment. Placeholders only:
    // colliders and renderers of a plausible size, the clips with their lengths and events.
    public static class Prefabs
    {
        static readonly string[] Sounds = { "menuSound", "click", "car-collision", "car_turn", "eat_coins", "jingche", "run", "start", "hurt" };

        public static void Register()
        {
            for (int i = 0; i < Global.MAIN_MOTO_NUM; i++)
            {
                Host.RegisterAsset("Car/Moto" + i, Moto("Moto" + i));
            }
            for (int i = 0; i < Global.NPC_CAR_NAME.Length; i++)
            {
                Host.RegisterAsset(Global.NPC_CAR_NAME[i], Template(Npc(Global.NPC_CAR_NAME[i].Substring(4), i >= Global.MOTO_MIN)));
            }
            GameObject police = Npc("PoliceCar", false);
            AudioSource siren = police.AddComponent<AudioSource>();
            siren.clip = B.Clip(Global.AU_POLICE, 3f);
            siren.loop = true;
            siren.playOnAwake = true;
            Host.RegisterAsset(Global.POLICE_CAR, Template(police));
            for (int i = 0; i < Global.ITEM_NAME.Length; i++)
            {
                // pick-ups are 2x2x2; the lengthwise obstacle is narrow, the crosswise one spans 6
                Vector3 size = i == Global.ITEM_OBSTACLEV ? new Vector3(3f, 2f, 1f) : i == Global.ITEM_OBSTACLEH ? new Vector3(6f, 1.5f, 1f) : new Vector3(2f, 2f, 2f);
                GameObject item = Body(Global.ITEM_NAME[i].Substring(5), size);
                item.transform.position = new Vector3(0f, 1f, 0f);
                Host.RegisterAsset(Global.ITEM_NAME[i], Template(item));
            }
            foreach (string n in Sounds)
            {
                Host.RegisterAsset("Audio/" + n, B.Clip(n, n == "run" ? 2f : 0.5f));
            }
            foreach (string n in Global.GAME_MUSIC_NAME)
            {
                Host.RegisterAsset("Audio/" + n, B.Clip(n, 90f));
            }
            GameObject seg = new GameObject("LineSegObj");
            seg.AddComponent<LineRenderer>();
            Host.RegisterAsset("TouchLine/LineSegObj", Template(seg));
        }

        // A child holding a renderer of the given size and one material of the given shader.
        public static GameObject Mesh(GameObject parent, string name, Vector3 size, params string[] shaders)
        {
            GameObject go = B.Go(name, parent, typeof(MeshRenderer));
            MeshRenderer r = go.GetComponent<MeshRenderer>();
            r.boundsSize = size;
            Material[] mats = new Material[shaders.Length];
            for (int i = 0; i < mats.Length; i++)
            {
                mats[i] = new Material(Shader.Find(shaders[i]));
            }
            r.sharedMaterials = mats;
            return go;
        }

        private static GameObject Template(GameObject go)
        {
            Host.Unscene(go);
            return go;
        }

        // A root with a box collider standing on the road and a body of the same size.
        private static GameObject Body(string name, Vector3 size)
        {
            GameObject go = new GameObject(name);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.center = new Vector3(0f, size.y / 2f, 0f);
            Mesh(go, "Object", size, "iPhone/SolidTexture");
            return go;
        }

        private static Animation Clips(GameObject go, params object[] clips)
        {
            Animation anim = go.AddComponent<Animation>();
            for (int i = 0; i < clips.Length; i += 4)
            {
                AnimationClip clip = new AnimationClip();
                clip.name = (string)clips[i];
                clip.length = (float)clips[i + 1];
                clip.wrapMode = (WrapMode)clips[i + 2];
                if (clips[i + 3] != null)
                {
                    AnimationEvent e = new AnimationEvent();
                    e.functionName = (string)clips[i + 3];
                    e.time = clip.length * 0.8f;
                    clip.AddEvent(e);
                }
                anim.AddClip(clip, clip.name);
            }
            anim.clip = anim.GetClip((string)clips[0]);
            anim.playAutomatically = true;
            return anim;
        }

        // An NPC car or bike (or the police car): body, collider, the two turn lights.
        private static GameObject Npc(string name, bool bike)
        {
            GameObject go = Body(name, bike ? new Vector3(1f, 1.6f, 2.4f) : new Vector3(2.4f, 2f, 5f));
            B.Go("LeftLight", go).SetActive(false);
            B.Go("RightLight", go).SetActive(false);
            if (bike)
            {
                Clips(go, "running", 1f, WrapMode.Loop, null, "slipdown", 0.8f, WrapMode.Once, "onAfterNpcMotoSlidedown");
                go.AddComponent<NpcMoto>();
            }
            return go;
        }

        // A player moto: faces the camera's way (turned 180), wheels and prop junction tagged, gas jets.
        private static GameObject Moto(string name)
        {
            GameObject go = Body(name, new Vector3(1f, 1.5f, 2.5f));
            go.transform.eulerAngles = new Vector3(0f, 180f, 0f);
            go.AddComponent<Rigidbody>();
            Clips(go, "running", 1f, WrapMode.Loop, null, "rideOn", 1f, WrapMode.Once, null, "readyToGo", 0.5f, WrapMode.Once, null,
                "readyToAttacking", 0.5f, WrapMode.Loop, null, "attacking", 0.6f, WrapMode.Once, "onAfterThrowProp", "death", 1f, WrapMode.Once, null);
            go.AddComponent<MainMoto>();
            Mesh(go, "Rider", new Vector3(0.6f, 1f, 0.6f), "iPhone/SolidTexture", "iPhone/AlphaBlend");
            B.At(B.Go("gas1", go, typeof(ParticleEmitter)), -0.2f, 0.4f, 1.3f);
            B.At(B.Go("gas2", go, typeof(ParticleEmitter)), 0.2f, 0.4f, 1.3f);
            B.At(B.Go("BehindWheel", go), 0f, 0.35f, 0.9f).tag = "BehindWheel";
            B.At(B.Go("BeforeWheel", go), 0f, 0.35f, -0.9f).tag = "BeforeWheel";
            GameObject junction = B.At(B.Go("PropsJunction", go), 0.4f, 1.2f, 0f);
            junction.tag = "PropsJunction";
            foreach (string prop in new[] { "Knife", "Bottle", "Stick" })
            {
                Mesh(junction, prop, new Vector3(0.1f, 0.5f, 0.1f), "iPhone/SolidTexture");
            }
            return Template(go);
        }
    }
}
