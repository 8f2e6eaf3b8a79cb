/*
 * Loads objectives through ObjectiveManager and runs checks over every entry: required fields are
 * present, each objective can be started, and each can be started and then finished. Each test
 * waits a frame, calls LoadData(null), and waits again before reading manager.objectives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using NUnit;
using NUnit.Framework;

public class TestObjectives {
    [SetUp]
    public void Setup() {
        // Every test starts from the TestObjectives scene.
        SceneManager.LoadScene ( "TestObjectives" );
    }

    [UnityTest]
    [Timeout (5000)]
    public IEnumerator LoadObjectives()
    {
        Debug.Log("LoadObjectives");
        ObjectiveManager manager = new ObjectiveManager();
        yield return null;

        // The loading runs between the two yields, each of which lets one frame pass.
        manager.LoadData(null);

        yield return null;
        foreach(string uid in manager.objectives.Keys)
        {
            Objective objective = manager.objectives[uid].GetObjective();
            // The comparison is with the empty string, so a null id or description does not
            // trigger this failure.
            if(objective.id == string.Empty)
            {
                Assert.Fail("An objective has no id assigned.");
            }
            if(objective.updateevent == null)
            {
                Assert.Fail(objective.id + " has no update events, meaning you can't complete it!");
            }
            if(objective.description == string.Empty)
            {
                Assert.Fail(objective.id + " has no description!");
            }
        }

        Debug.Log("<b>Objective load test passed!</b>");
        // Assert.Pass ends the test at once, so the log above must come before it.
        Assert.Pass();
    }

    [UnityTest]
    [Timeout (5000)]
    public IEnumerator Start_All_Objectives()
    {
        Debug.Log("Start_All_Objectives");
        ObjectiveManager manager = new ObjectiveManager();
        yield return null;
        manager.LoadData(null);
        yield return null;

        foreach(string uid in manager.objectives.Keys)
        {
            Objective objective = manager.objectives[uid].GetObjective();
            objective.Start(false);
        }
        Assert.Pass();
    }

    [UnityTest]
    [Timeout (5000)]
    public IEnumerator Start_And_Finish_All_Objectives()
    {
        Debug.Log("Start_And_Finish_All_Objectives");
        ObjectiveManager manager = new ObjectiveManager();
        yield return null;
        manager.LoadData(null);
        yield return null;

        foreach(string uid in manager.objectives.Keys)
        {
            Objective objective = manager.objectives[uid].GetObjective();
            objective.Start(false);
        }
        // The second loop starts only after every objective has been started, so no Done call runs
        // before all Start calls have run.
        foreach(string uid in manager.objectives.Keys)
        {
            Objective objective = manager.objectives[uid].GetObjective();
            objective.Done();
        }
        Assert.Pass();
    }
} 
