using System.Collections;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

[TestFixture]
public class TestControls
{
    [SetUp]
    public void Setup()
    {
        SceneManager.LoadScene("TestEmpty");
        // Static flag, so it stays set for any later tests in the same run unless reset.
        ObjectiveManager.IsTesting = true;
    }

    //Move right on positive horizontal input
    [UnityTest]
    public IEnumerator Movement_Right_On_Positive_Horizontal_Input()
    {
        Debug.Log("Movement_Right_On_Positive_Horizontal_Input");
        SceneManager.LoadScene("TestInputControls");
        yield return new WaitForSeconds(0.1f); //Wait a bit to get the input scene setup
                                               //Have player run into right wall
        Player player = Object.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        player.awareness.enabled = false; //disable awareness script for this test
        Cinemachine.CinemachineOrbitalTransposer transposer = player.playModeCamera.GetCinemachineComponent<Cinemachine.CinemachineOrbitalTransposer>();
        // A zero heading bias aligns input axes with world axes, so the x input maps to world x.
        transposer.m_HeadingBias = 0.0f; //set camera so that right on controller is world right
        // Each iteration waits one frame; the loop has no frame limit, so a player that never
        // crosses the line keeps the test running until the runner's own timeout.
        while (player.transform.position.x < 0.5f)
        {
            player.movement.Direction(1f, 0f);
            yield return null;
        }
        Assert.Greater(player.transform.position.x, 0.5f);
    }

    //Move left on negative horizontal input
    [UnityTest]
    public IEnumerator Movement_Left_On_Negative_Horizontal_Input()
    {
        Debug.Log("Movement_Left_On_Negative_Horizontal_Input");
        SceneManager.LoadScene("TestInputControls");
        yield return new WaitForSeconds(0.1f); //Wait a bit to get the input scene setup
                                               //Have player run into left wall
        Player player = Object.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        player.awareness.enabled = false; //disable awareness script for this test
        Cinemachine.CinemachineOrbitalTransposer transposer = player.playModeCamera.GetCinemachineComponent<Cinemachine.CinemachineOrbitalTransposer>();
        transposer.m_HeadingBias = 0.0f; //set camera so that right on controller is world right
        // Mirror of the right-movement test with the threshold and input sign flipped.
        while (player.transform.position.x > -0.5f)
        {
            player.movement.Direction(-1f, 0f);
            yield return null;
        }
        Assert.Less(player.transform.position.x, -0.5f);
    }

    //Move forward on positive vertical input
    [UnityTest]
    [UnityPlatform(include = new[] { RuntimePlatform.WindowsEditor, RuntimePlatform.WindowsPlayer })] //Forward is W instead of Spacebar, so test different
    public IEnumerator Movement_Forward_On_Positive_Vertical_Input()
    {
        Debug.Log("Movement_Forward_On_Positive_Vertical_Input");
        SceneManager.LoadScene("TestInputControls");
        yield return new WaitForSeconds(0.1f); //Wait a bit to get the input scene setup
                                               //Have player run into upper wall
        Player player = Object.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        player.awareness.enabled = false; //disable awareness script for this test
        Cinemachine.CinemachineOrbitalTransposer transposer = player.playModeCamera.GetCinemachineComponent<Cinemachine.CinemachineOrbitalTransposer>();
        transposer.m_HeadingBias = 0.0f; //set camera so that right on controller is world right
        // The vertical input is expected to move the player along world z, not y.
        while (player.transform.position.z < 0.5f)
        {
            player.movement.Direction(0f, 1f);
            yield return null;
        }
        Assert.Greater(player.transform.position.z, 0.5f);
    }

    //Move backward on negative vertical input
    [UnityTest]
    [UnityPlatform(include = new[] { RuntimePlatform.WindowsEditor, RuntimePlatform.WindowsPlayer })] //Backwards is S instead of Spacebar, so test different
    public IEnumerator Movement_Backward_On_Negative_Vertical_Input()
    {
        Debug.Log("Movement_Backward_On_Negative_Vertical_Input");
        SceneManager.LoadScene("TestInputControls");
        yield return new WaitForSeconds(0.1f); //Wait a bit to get the input scene setup
                                               //Have player run into bottom wall
        Player player = Object.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        player.awareness.enabled = false; //disable awareness script for this test
        Cinemachine.CinemachineOrbitalTransposer transposer = player.playModeCamera.GetCinemachineComponent<Cinemachine.CinemachineOrbitalTransposer>();
        transposer.m_HeadingBias = 0.0f; //set camera so that right on controller is world right
        while (player.transform.position.z > -0.5f)
        {
            player.movement.Direction(0f, -1f);
            yield return null;
        }
        Assert.Less(player.transform.position.z, -0.5f);
    }

}
