// Stand-in for the Unity player: the start program. Loads scene "Main" (or --scene), runs frames and reads commands from
// standard input, one a line:
//   key NAME [FRAMES]                hold a keyboard key (InControl Key / KeyCode names), then release
//   pad NAME [FRAMES]                hold a controller control (InputControlType names), then release
//                                    (key/pad A+B: held together, released from the last one: e.g. pad LeftBumper+Action1)
//   mouse Left|Right|Middle [FRAMES] hold a mouse button, then release
//   point X Y                        move the pointer to screen pixel X, Y (from the lower left of the 1920x1080 screen)
//   scroll N                         turn the mouse wheel N notches (+ away from the user, - toward)
//   click NAME[#N]                   pointer click on the active UI object of that name (#N: the N-th of that name)
//   wait FRAMES                      run frames
//   screen                           every active non-empty text in hierarchy order as `path: text`, then the selected object
//   quit                             (also end of input, or Application.Quit from the game)
// Options: --data DIR (or SHOPKEEPER_DATA) where saves and settings live; --dev (or SHOPKEEPER_DEV=1) development build;
// --scene NAME the scene to start in (default Main), as the editor starts the open scene.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main(string[] args)
    {
        Engine.developmentBuild = Environment.GetEnvironmentVariable("SHOPKEEPER_DEV") == "1";
        string scene = "Main";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) Engine.dataPath = Path.GetFullPath(args[++i]);
            else if (args[i] == "--dev") Engine.developmentBuild = true;
            else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
        }

        SceneManager.LoadScene(scene);
        Host.Frames(10);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] word = line.Trim().Split(' ', 2);
            string arg = word.Length > 1 ? word[1].Trim() : "";
            string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = parts.Length > 1 && int.TryParse(parts[1], out int f) ? f : 1;
            switch (word[0])
            {
                case "key": Host.Key(parts[0], frames); break;
                case "pad": Host.Pad(parts[0], frames); break;
                case "mouse": Host.Hold(Device.mouseButtons, Array.IndexOf(new[] { "Left", "Right", "Middle" }, parts[0]), frames); break;
                case "point": Host.Point(int.Parse(parts[0]), int.Parse(parts[1])); break;
                case "scroll": Host.Scroll(int.Parse(parts[0])); break;
                case "click": if (!Host.Click(arg)) Console.WriteLine("no active object named " + arg); break;
                case "wait": Host.Frames(int.Parse(parts[0])); break;
                case "screen": Console.Write(Host.Screen()); break;
                case "quit": return;
                case "": break;
                default: Console.WriteLine("unknown command: " + word[0]); break;
            }
        }
    }
}
