using System;
using System.IO;
using UnityEngine;
using Xunit;

// One class: the tests share the stand-in's static state, so they must not run in parallel.
public class JobTests
{
    static string Run(params string[] lines)
    {
        var log = new StringWriter();
        Console.SetOut(log);
        foreach (var line in lines) Program.Step(line);
        return log.ToString();
    }

    [Fact]
    public void MenuButtonsLoadScenesAndQuit()
    {
        Program.Load();
        Program.quit = false;
        Run("startup");
        Assert.NotNull(GameObject.Find("Boundary"));
        Run("backup");
        Assert.Null(GameObject.Find("Boundary"));
        Assert.NotNull(GameObject.Find("Menu"));
        Run("nvm");
        Assert.True(Program.quit);
    }
}
