// The start: plays the game in a console on the engine stand-in. An optional first argument seeds
// Random.InitState; see Host for the commands read from standard input.
if (args.Length > 0)
{
    UnityEngine.Random.InitState(int.Parse(args[0]));
}
Host.Run(Console.In, Console.Out);
