// Starts the drill as the engine would, then plays the trainee's typed input, one line at a time, until quit.
using System;

DrillScene scene = new DrillScene();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected)
    {
        Console.WriteLine("> " + line);
    }
    try
    {
        if (!scene.Execute(line))
        {
            return;
        }
    }
    catch (Exception exception) when (exception is FormatException || exception is IndexOutOfRangeException)
    {
        Console.WriteLine("bad input: " + line);
    }
}
scene.Execute("quit");
