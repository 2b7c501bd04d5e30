// The level objects' prefabs, for the player's registry: each with the colliders, bodies and scripts
// that the level's scripts read (SaveScript, MovableObjectScript, overlap and zone checks, rope ends).
// Art is blank. The ids are those that the level files name (SaveScript knows the tuned ones).
using System;
using UnityEngine;

namespace Player
{
    public static class LevelObjects
    {
        public const int RopeId = 100;

        public class Kind
        {
            public int Id;
            public string Name;
            public Func<GameObject> Build;
            public string Prefab { get { return "LevelObjects/" + Name; } }
        }

        /// <summary>Every kind of level object, in the order of the inventory bar's templates.</summary>
        public static readonly Kind[] Kinds =
        {
            new Kind { Id = 321, Name = "Book", Build = Book },
            new Kind { Id = 30, Name = "Harpoon", Build = Harpoon },
            new Kind { Id = RopeId, Name = "Rope", Build = Rope },
            new Kind { Id = 40, Name = "Kettlebell", Build = Kettlebell },
            new Kind { Id = 9, Name = "Hook", Build = Hook },
            new Kind { Id = 90, Name = "SetupZone", Build = Zone },
        };

        public static void Register()
        {
            foreach (var kind in Kinds) Engine.RegisterPrefab(kind.Prefab, kind.Build);
        }

        /// <summary>A level object: its solid box, the save and move scripts, and (for a body) its rigid body.</summary>
        static GameObject Object(string name, Vector3 size, bool body)
        {
            var go = new GameObject(name);
            go.layer = Layers.LayerMovable;
            go.AddComponent<BoxCollider>().size = size;
            if (body) go.AddComponent<Rigidbody>();
            go.AddComponent<SaveScript>().saveName = name;
            go.AddComponent<MovableObjectScript>();
            return go;
        }

        /// <summary>An object that the player sets up: it may not overlap others, and must stand in a setup zone.</summary>
        static GameObject Placed(string name, Vector3 size)
        {
            var go = Object(name, size, true);
            go.AddComponent<OverlapCheck>();
            go.AddComponent<CheckSetupZones>();
            return go;
        }

        static GameObject Book()
        {
            var go = Placed("Book", new Vector3(2f, 0.5f, 1f));
            go.AddComponent<RopeAttachableObject>();
            return go;
        }

        /// <summary>The harpoon: its gun turns to face left or right, its arrow (a rope cutter) flies with the set force.</summary>
        static GameObject Harpoon()
        {
            var go = Placed("Harpoon", new Vector3(1.5f, 1f, 1f));
            var harpoon = go.AddComponent<Harpoon>();
            harpoon.rotatePart = Ui.Child(go, "Gun");
            var arrow = Ui.Child(harpoon.rotatePart, "Arrow", typeof(Rigidbody));
            arrow.transform.localPosition = new Vector3(1f, 0f, 0f);
            arrow.rigidbody.isKinematic = true;
            arrow.AddComponent<BoxCollider>().isTrigger = true;
            harpoon.cutter = arrow.AddComponent<RopeCutter>();
            harpoon.cutter.isHarpoonArrow = true;
            harpoon.cutter.harpoonForce = 10f;
            harpoon.cutter.startPoint = arrow.transform;
            harpoon.cutter.aimPoint = Ui.Child(harpoon.rotatePart, "AimPoint").transform;
            harpoon.cutter.aimPoint.localPosition = new Vector3(3f, 0f, 0f);
            arrow.AddComponent<refresingObject>();
            return go;
        }

        /// <summary>A rope: RopeItem gives it the objects it joins; it builds its links between them.</summary>
        static GameObject Rope()
        {
            var go = new GameObject("Rope");
            go.AddComponent<RopeGenerator>();
            return go;
        }

        static GameObject Kettlebell()
        {
            var go = Object("Kettlebell", new Vector3(1.5f, 1.5f, 1f), true);
            go.AddComponent<OverlapCheck>();
            go.AddComponent<RopeAttachableObject>();
            return go;
        }

        /// <summary>A hook on the wall: a rope end that does not move.</summary>
        static GameObject Hook()
        {
            var go = Object("Hook", new Vector3(0.5f, 0.5f, 1f), false);
            go.AddComponent<RopeAttachableObject>();
            return go;
        }

        /// <summary>The area where the player's objects may stand, behind the room plane so that clicks reach the objects.</summary>
        static GameObject Zone()
        {
            var go = Object("SetupZone", new Vector3(12f, 10f, 0.2f), false);
            go.collider.isTrigger = true;
            go.AddComponent<SetupZone>();
            return go;
        }
    }
}
