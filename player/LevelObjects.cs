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
            new Kind { Id = 15, Name = "Plank", Build = Plank },
            new Kind { Id = RopeId, Name = "Rope", Build = Rope },
            new Kind { Id = 40, Name = "Kettlebell", Build = Kettlebell },
            new Kind { Id = 9, Name = "Hook", Build = Hook },
            new Kind { Id = 90, Name = "SetupZone", Build = Zone },
            new Kind { Id = 12, Name = "Hammer", Build = Hammer },
            new Kind { Id = 13, Name = "Scissors", Build = Scissors },
            new Kind { Id = 44, Name = "Magnet", Build = Magnet },
            new Kind { Id = 45, Name = "MagneticBox", Build = MagneticBox },
            new Kind { Id = 46, Name = "Train", Build = Train },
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
            // A body goes back to where it was arranged when the run stops.
            if (body) go.AddComponent<Rigidbody>().gameObject.AddComponent<refresingObject>().Fixed = false;
            go.AddComponent<SaveScript>().saveName = name;
            go.AddComponent<MovableObjectScript>();
            return go;
        }

        /// <summary>An object that the player sets up: it may not overlap others, and must stand in a setup zone.</summary>
        static GameObject Placed(string name, Vector3 size, bool body = true)
        {
            var go = Object(name, size, body);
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

        /// <summary>A plank, the object that the first levels' tutorials have the player drag in.</summary>
        static GameObject Plank()
        {
            var go = Placed("Plank", new Vector3(3f, 0.4f, 1f));
            go.AddComponent<RopeAttachableObject>();
            return go;
        }

        /// <summary>The harpoon: its gun turns to face left or right, its arrow (a rope cutter) flies with the set force.</summary>
        static GameObject Harpoon()
        {
            var go = Placed("Harpoon", new Vector3(1.5f, 1f, 1f), false);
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
            // A body that falls on the harpoon's top fires it.
            Trigger<RopeCutterTrigger>(go, new Vector3(0f, 0.75f, 0f)).cutter = harpoon.cutter;
            return go;
        }

        static T Trigger<T>(GameObject parent, Vector3 position) where T : Component
        {
            return Ui.Box(parent, "Trigger", position, new Vector3(1f, 0.5f, 1f)).gameObject.AddComponent<T>();
        }

        /// <summary>A hammer: it hangs still in the run until something hits it, then swings (falls) free.</summary>
        static GameObject Hammer()
        {
            var go = Object("Hammer", new Vector3(1.5f, 1.5f, 1f), true);
            var hammer = go.AddComponent<Hammer>();
            hammer.rotationPoint = Ui.Child(go, "RotationPoint").transform;
            hammer.rotationPoint.localPosition = new Vector3(0f, 2f, 0f);
            return go;
        }

        /// <summary>Scissors on the wall: a body that falls on their lever makes the blade cut the rope that crosses it.</summary>
        static GameObject Scissors()
        {
            var go = new GameObject("Scissors");
            go.layer = Layers.LayerMovable;
            go.AddComponent<SaveScript>().saveName = "Scissors";
            go.AddComponent<MovableObjectScript>();
            var blade = Ui.Child(go, "Blade");
            blade.AddComponent<BoxCollider>().isTrigger = true;
            var trigger = Trigger<RopeCutterTrigger>(go, new Vector3(-1.5f, 1f, 0f));
            trigger.cutter = blade.AddComponent<RopeCutter>();
            trigger.anim = Ui.Animated(trigger.gameObject, "scissors_cut");
            go.AddComponent<Scissors>();
            return go;
        }

        /// <summary>A magnet fixed to the wall (its body does not move): it pulls the magnetic objects in range.</summary>
        static GameObject Magnet()
        {
            var go = Object("Magnet", new Vector3(1f, 1f, 1f), true);
            go.rigidbody.isKinematic = true;
            var magnet = go.AddComponent<Magnet>();
            magnet.magnetPoint = Ui.Child(go, "MagnetPoint").transform;
            magnet.magnetPoint.localPosition = new Vector3(0.5f, 0f, 0f);
            return go;
        }

        /// <summary>A toy train: a body that falls on its trigger opens the gate and sets the wagon going along the
        /// train's z (the level turns the train so that z runs along the room).</summary>
        static GameObject Train()
        {
            var go = Object("Train", new Vector3(1f, 0.5f, 4f), false);
            var train = go.AddComponent<Train>();
            train.dynamicPart = Ui.Child(go, "Wagon");
            train.dynamicPart.transform.localPosition = new Vector3(0f, 0f, train.startZ);
            train.dynamicPart.AddComponent<refresingObject>();
            var trigger = Trigger<TrainTrigger>(go, new Vector3(0f, 0.75f, 0f));
            Ui.Set(trigger, "train", train, "dynamicPart", Ui.Child(trigger.gameObject, "Gate"), "rotatePoint", trigger.transform);
            return go;
        }

        static GameObject MagneticBox()
        {
            var go = Object("MagneticBox", new Vector3(1f, 1f, 1f), true);
            go.AddComponent<MagneticObject>().MagneticPoint = go.transform;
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
