// The start: the host's part (Unity's player) for the first scene. It builds the scene (FirstScene),
// loads it, and plays frames in real time until the game quits. There is no touch screen: the console
// stands in for it, one line a touch:
//   click <object>         a tap on the named object (NGUI's OnPress and OnClick), e.g. click Sprite (EnterPage)
//   type <object> <text>   text typed into the named input (NGUI's OnInput), then Enter
//   labels                 the texts the player sees (active labels)
//   quit                   Application.Quit()
// "--frames N" plays N frames and stops (a scripted run).
using System;
using System.Collections.Concurrent;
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
                Host.PlayFrame();
                Thread.Sleep((int)(Host.FrameTime * 1000));
            }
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
            int space = line.IndexOf(' ');
            if (space < 0) return;
            string verb = line.Substring(0, space), rest = line.Substring(space + 1);
            if (verb == "click")
            {
                GameObject go = GameObject.Find(rest);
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
                GameObject go = cut < 0 ? null : GameObject.Find(rest.Substring(0, cut));
                if (go != null) go.SendMessage("OnInput", rest.Substring(cut + 1) + "\n", SendMessageOptions.DontRequireReceiver);
                else Console.WriteLine("  no active input in: " + rest);
            }
        }
    }
}
