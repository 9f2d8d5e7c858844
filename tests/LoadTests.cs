/*
 * Runs the example program as its own dotnet process in a fresh temporary folder that holds a
 * written config file, then checks the lines it prints: the load message, the Conviction counts
 * and the four cooldowns. A separate process is needed because the plug-in reads its config only
 * when it is created, once per process. The working directory decides which BepInEx/config file it
 * finds.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public class LoadTests
{
    // The example in a child process, in a folder of its own with a config file, so the plug-in is
    // loaded once with that file as the loader would load it.
    private static string RunExample(string config)
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(folder, "BepInEx", "config"));
        // The file name has to be the plug-in's GUID plus .cfg, because the config path is built
        // that way, relative to the working directory set below.
        File.WriteAllText(Path.Combine(folder, "BepInEx", "config", "com.ExampleModder.AcolyteBetterEcho.cfg"), config);
        var start = new ProcessStartInfo("dotnet", new[] { typeof(AcolyteBody).Assembly.Location })
        {
            WorkingDirectory = folder,
            RedirectStandardOutput = true,
        };
        using var process = Process.Start(start);
        // All output is read before waiting, so the child cannot block on a full output pipe.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    [Fact]
    public void LoadBindsTheConfigFileAndEnabledFalseChangesNothing()
    {
        // The # line is skipped, and the key is stored as General.EchoSacrificeConvictions.
        var output = RunExample("# a comment\n[General]\nEchoSacrificeConvictions = 9\n");
        Assert.Contains("[Info   :AcolyteBetterEcho] AcolyteBetterEcho 0.1.0 loaded.", output);
        Assert.Contains("Sacrifice hit: Convictions 7;", output);

        var disabled = RunExample("[General]\nEnabled = false\nEchoSacrificeConvictions = 5\n");
        Assert.Contains("AcolyteBetterEcho 0.1.0 loaded.", disabled);
        // When disabled, no description strings are set, so each token prints as itself on its own
        // line.
        Assert.Contains("\nACOLYTE_SPECIAL_ALT_TRANSFORM_DESCRIPTION\nACOLYTE_SPECIAL_DESCRIPTION\n", disabled);
        Assert.Contains("Sacrifice hit: Convictions 2; cooldowns 8 8 8 8", disabled);
        Assert.Contains("Echo activated: Convictions 2; cooldowns 8 8 8 8", disabled);
        // Nothing is banked or changed: 2 from the first hit, 2 from the second and 1 from the
        // kill make 5. The configured 5 plays no part, as the 2 after the first hit shows.
        Assert.Contains("Sacrifice hit and kill in the form: Convictions 5;", disabled);
    }
}
