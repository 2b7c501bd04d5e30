// A level in its room: the room built from the level file, arranging objects from the
// inventory, drawing and deleting a rope; the rules of the setup zone and the inventory count.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Every test opens its level through the Menu and a Hall door, as a player would, and disposes
    /// the run afterwards.
    /// </summary>
    public class LevelTests
    {
        /// <summary>The first level, opened through its door in the Hall.</summary>
        internal static GameRun FirstLevel() { return Open("Door 0", "1_a"); }

        /// <summary>A level opened through its door in the Hall, after the given progress.</summary>
        internal static GameRun Open(string door, string room, System.Action<ProgressUtil> progress = null)
        {
            var run = new GameRun(ApplicationUtil.MENU_LEVEL);
            if (progress != null) progress(ProgressUtil.Instance);
            // The cats' idle picks and dreams draw random numbers: each test plays the same ones.
            Random.InitState(11);
            run.Frames(3);
            run.Do("click Image Button Play");
            run.Frames(20);
            run.Do("click " + door);
            run.Frames(30);
            // The scene name is asserted, so a door that loads nothing, or the wrong room, fails
            // here rather than inside the test.
            Assert.Equal(room, Application.loadedLevelName);
            return run;
        }

        /// <summary>The screen point of a room point, or of a UI widget.</summary>
        internal static string Screen(float x, float y)
        {
            // The point is taken on the z = 0 plane. The invariant culture keeps a decimal point,
            // not a comma, in the command text.
            var p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);
        }

        internal static string Screen(string widget)
        {
            // Widgets are drawn by the UI Root's own camera and not by Camera.main, so their
            // screen points come from that camera.
            var ui = GameObject.Find("UI Root").transform.Find("Camera").camera;
            var p = ui.WorldToScreenPoint(GameObject.Find(widget).transform.position);
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);
        }

        /// <summary>The mouse pressed at one point, moved to another and let go there.</summary>
        internal static void Drag(GameRun run, string from, string to)
        {
            // Two frames follow each of press, move and release, so the game sees the move and the
            // drop as separate steps.
            run.Do("mouse " + from + " down");
            run.Frames(2);
            run.Do("mouse " + to + " move");
            run.Frames(2);
            run.Do("mouse " + to + " up");
            run.Frames(2);
        }

        static void Click(GameRun run, string at)
        {
            // No frames are stepped between down and up. A double click is two Clicks with two
            // frames after each.
            run.Do("mouse " + at + " down");
            run.Do("mouse " + at + " up");
        }

        /// <summary>
        /// Reads the first label under the item, a count such as "2".
        /// </summary>
        internal static string Count(string item) { return GameObject.Find(item).GetComponentInChildren<UILabel>().text; }

        /// <summary>
        /// Only objects that carry a SaveScript are searched, by exact name. Inventory items such
        /// as "Item Book" therefore never match "Book(Clone)".
        /// </summary>
        static GameObject[] All(string name) { return Object.FindObjectsOfType<SaveScript>().Select(s => s.gameObject).Where(g => g.name == name).ToArray(); }

        [Fact]
        public void TheRoomHoldsTheLevelsObjectsRopeAndInventory_WhereTheFilePutsThem()
        {
            using (var run = FirstLevel())
            {
                run.Frames(30);
                Assert.Equal(new Vector3(-6f, 12f, 0f), GameObject.Find("Hook(Clone)").transform.position);
                var kettlebell = GameObject.Find("Kettlebell(Clone)");
                Assert.Equal(new Vector3(-6f, 8f, 0f), kettlebell.transform.position);
                Assert.True(kettlebell.GetComponent<MovableObjectScript>().Fixed);
                Assert.NotNull(GameObject.Find("SetupZone(Clone)"));
                // The solution's objects (marker 2) wait in the inventory.
                Assert.Empty(All("Book(Clone)"));
                var rope = Object.FindObjectOfType<RopeGenerator>();
                Assert.Equal(new[] { "Hook(Clone)", "Kettlebell(Clone)" }, rope.startControlPoints.Select(p => p.name));
                Assert.True(rope.Fixed);
                // The inventory starts with two books, one harpoon and two ropes.
                Assert.Equal(new[] { "2", "1", "2" }, new[] { Count("Item Book"), Count("Item Harpoon"), Count("Item Rope") });
                Assert.True(GameObject.Find("Item Kettlebell").transform.localPosition.y < -1000f);
                Assert.NotNull(GameObject.Find("lazy_cat"));
                Assert.NotNull(GameObject.Find("Room(Clone)"));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void ObjectsComeFromTheInventory_MoveRotateTakeForce_AnOverlappingDropIsRefused_TheCameraZooms()
        {
            using (var run = FirstLevel())
            {
                // Dragging from the item to (4, 4) places a book and takes the count from 2 to 1.
                Drag(run, Screen("Item Book"), Screen(4f, 4f));
                var book = GameObject.Find("Book(Clone)");
                Assert.Equal(4f, book.transform.position.x, 1);
                Assert.Equal("1", Count("Item Book"));
                Drag(run, Screen("Item Harpoon"), Screen(8f, 6f));
                var harpoon = GameObject.Find("Harpoon(Clone)").GetComponent<Harpoon>();

                // The force arrow: dragged left of the harpoon, it turns it left at full force.
                Drag(run, Screen("ForceArrow"), Screen(2f, 6f));
                Assert.Equal(-1, harpoon.Direction);
                Assert.Equal(harpoon.cutter.harpoonMaxForce, harpoon.cutter.harpoonForce);

                // The book moves from x 4 to 5. The next drop, on the harpoon at (8, 6), is
                // refused: the book stays at 5 and is not left overlapped.
                Drag(run, Screen(4f, 4f), Screen(5f, 5f));
                Assert.Equal(5f, book.transform.position.x, 1);
                Drag(run, Screen(5f, 5f), Screen(8f, 6f));
                Assert.Equal(5f, book.transform.position.x, 1);
                Assert.False(book.GetComponent<MovableObjectScript>().IsOverlapped);

                run.Do("click RotateLeft");
                // One RotateLeft turns the book by 15 degrees. The pinch then narrows the field of
                // view below 60.
                Assert.Equal(15f, book.transform.eulerAngles.z, 1);
                run.Do("pinch 100");
                Assert.True(Camera.main.fieldOfView < 60f);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void ARopeDrawnBetweenTwoObjectsJoinsThem_ADoubleClickDeletesIt()
        {
            using (var run = FirstLevel())
            {
                Drag(run, Screen("Item Book"), Screen(4f, 4f));
                // A rope is made by three clicks: the item, then the hook at (-6, 12), then the
                // book. It is the one rope that is not Fixed, and the rope count falls from 2 to
                // 1.
                Click(run, Screen("Item Rope"));
                Click(run, Screen(-6f, 12f));
                run.Frames(2);
                Click(run, Screen(4f, 4f));
                run.Frames(2);
                var rope = Object.FindObjectsOfType<RopeGenerator>().Single(r => !r.Fixed);
                Assert.Equal(new[] { "Hook(Clone)", "Book(Clone)" }, rope.startControlPoints.Select(p => p.name));
                Assert.Equal("1", Count("Item Rope"));

                // A double click on the rope's third link deletes it. Only the level's fixed rope
                // remains, and the count goes back to 2.
                var link = rope.GetComponentsInChildren<UltimateRopeLink>()[2].transform.position;
                Click(run, Screen(link.x, link.y));
                run.Frames(2);
                Click(run, Screen(link.x, link.y));
                run.Frames(2);
                Assert.Single(Object.FindObjectsOfType<RopeGenerator>());
                Assert.Equal("2", Count("Item Rope"));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void AnObjectDroppedOutsideTheSetupZone_GoesBackToTheInventory()
        {
            using (var run = FirstLevel())
            {
                // (0, 14) lies outside the setup zone, so no book stays in the room and the count
                // stays at 2.
                Drag(run, Screen("Item Book"), Screen(0f, 14f));
                Assert.Empty(All("Book(Clone)"));
                Assert.Equal("2", Count("Item Book"));
            }
        }

        [Fact]
        public void TheInventoryCountDropsOnUse_AndRisesWhenTheObjectGoesBack()
        {
            using (var run = FirstLevel())
            {
                Drag(run, Screen("Item Book"), Screen(4f, 4f));
                Drag(run, Screen("Item Book"), Screen(4f, 8f));
                Assert.Equal("0", Count("Item Book"));
                // No books are left, so this third drag places nothing and two books remain.
                Drag(run, Screen("Item Book"), Screen(4f, 6f));
                Assert.Equal(2, All("Book(Clone)").Length);

                // Double-clicking the book at (4, 8) sends it back to the inventory. This leaves
                // one book in the room and a count of 1.
                Click(run, Screen(4f, 8f));
                run.Frames(2);
                Click(run, Screen(4f, 8f));
                run.Frames(2);
                Assert.Single(All("Book(Clone)"));
                Assert.Equal("1", Count("Item Book"));
            }
        }
    }
}
