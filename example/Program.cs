// The start: the host's part (Unity's player) for the first scene. It builds the scene (FirstScene),
// loads it, and plays frames in real time until the game quits. There is no touch screen: the console
// stands in for it, one line a touch:
//   click <object>         a tap on the named object (NGUI's OnPress and OnClick), e.g. click Sprite (EnterPage)
//   type <object> <text>   text typed into the named input (NGUI's OnInput), then Enter
//   drag <object> <dx> <dy> a finger pressed on the object, moved dx, dy pixels (NGUI's OnDrag, x right, y up), lifted;
//                          more "<dx> <dy>" pairs move it on, leg by leg, before it is lifted
//   labels                 the texts the player sees (active labels)
//   jewels                 the battle's board as the player sees it (each jewel's sprite and its #n)
//   quit                   Application.Quit()
// An object is a path as GameObject.Find takes it; "<path>#n" is the n-th of that name among its siblings.
// "--frames N" plays N frames and stops (a scripted run).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int frames = 0;
            if (args.Length == 2 && args[0] == "--frames") frames = int.Parse(args[1]);

            ConcurrentQueue<string> touches = new ConcurrentQueue<string>();
            Thread console = new Thread(delegate()
            {
                string line;
                while ((line = Console.ReadLine()) != null) touches.Enqueue(line);
            });
            console.IsBackground = true;
            console.Start();

            FirstScene.Activate(FirstScene.Build());
            for (int n = 0; !Host.QuitRequested && (frames == 0 || n < frames); n++)
            {
                string touch;
                while (touches.TryDequeue(out touch)) Touch(touch.Trim());
                Frames(1);
            }
        }

        static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Host.PlayFrame();
                Thread.Sleep((int)(Host.FrameTime * 1000));
            }
        }

        static GameObject Find(string path)
        {
            int hash = path.LastIndexOf('#');
            GameObject go = GameObject.Find(hash < 0 ? path : path.Substring(0, hash));
            if (hash < 0 || go == null || go.transform.parent == null) return go;
            List<GameObject> siblings = Siblings(go);
            int n = int.Parse(path.Substring(hash + 1));
            return n < siblings.Count ? siblings[n] : null;
        }

        // the active objects of go's name under its parent, in order
        static List<GameObject> Siblings(GameObject go)
        {
            List<GameObject> found = new List<GameObject>();
            Transform parent = go.transform.parent;
            for (int i = 0; i < parent.childCount; i++)
                if (parent.GetChild(i).name == go.name && parent.GetChild(i).gameObject.activeInHierarchy) found.Add(parent.GetChild(i).gameObject);
            return found;
        }

        static void Touch(string line)
        {
            if (line == "quit") { Application.Quit(); return; }
            if (line == "labels")
            {
                foreach (UILabel label in (UILabel[])UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
                    if (label.enabled && !string.IsNullOrEmpty(label.text)) Console.WriteLine("  [" + label.name + "] " + label.text);
                return;
            }
            if (line == "jewels")
            {
                // the board's places as the screen shows them: grid[r, c] is at x = r, y = -c places from the anchor
                JewelBoard board = (JewelBoard)UnityEngine.Object.FindObjectOfType(typeof(JewelBoard));
                if (board == null || board.grid == null || board.grid[0, 0] == null) { Console.WriteLine("  no board"); return; }
                Console.WriteLine("  a place is " + (int)(board.gridInterval * Screen.height / board.m_uiRoot.manualHeight) + " px; drag Jewel(Clone)#n <dx> <dy>");
                List<GameObject> jewels = Siblings(board.grid[0, 0]);
                for (int c = 0; c < board.col; c++)
                {
                    string row = " ";
                    for (int r = 0; r < board.row; r++)
                        row += " #" + jewels.IndexOf(board.grid[r, c]) + " " + board.grid[r, c].GetComponentInChildren<UISprite>().spriteName;
                    Console.WriteLine(row);
                }
                return;
            }
            int space = line.IndexOf(' ');
            if (space < 0) return;
            string verb = line.Substring(0, space), rest = line.Substring(space + 1);
            if (verb == "click")
            {
                GameObject go = Find(rest);
                if (go != null)
                {
                    // a tap is NGUI's press, release and click
                    go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                    go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                    go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
                else Console.WriteLine("  no active object " + rest);
            }
            else if (verb == "type")
            {
                int cut = rest.IndexOf(' ');
                GameObject go = cut < 0 ? null : Find(rest.Substring(0, cut));
                if (go != null) go.SendMessage("OnInput", rest.Substring(cut + 1) + "\n", SendMessageOptions.DontRequireReceiver);
                else Console.WriteLine("  no active input in: " + rest);
            }
            else if (verb == "drag")
            {
                // each leg: the finger moves in ten steps, a frame each, as NGUI reports a drag
                // the object's name is the words before the trailing pairs of numbers
                string[] words = rest.Split(' ');
                int pair = words.Length - 1;
                float number;
                while (pair > 0 && float.TryParse(words[pair], out number)) pair--;
                pair += 1 + (words.Length - 1 - pair) % 2;
                GameObject go = pair == words.Length ? null : Find(string.Join(" ", words, 0, pair));
                if (go == null) { Console.WriteLine("  no active object in: " + rest); return; }
                go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                Frames(2);
                for (; pair < words.Length; pair += 2)
                {
                    Vector2 step = new Vector2(float.Parse(words[pair]), float.Parse(words[pair + 1])) / 10f;
                    for (int i = 0; i < 10; i++)
                    {
                        go.SendMessage("OnDrag", step, SendMessageOptions.DontRequireReceiver);
                        Frames(1);
                    }
                }
                go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
