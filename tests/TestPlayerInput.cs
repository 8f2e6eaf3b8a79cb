/*
 * Tests the IPlayerInput contract and how the player responds to it. The plain tests stub one
 * member of a substitute and read it back, so they check the interface's members and NSubstitute
 * stubbing, not any real device. The coroutine tests load a test scene, wait 0.1 s, instantiate
 * the player prefab and feed it scripted values. Movement tests push a stick axis each frame until
 * the player passes half a unit along a world axis. Camera tests route Cinemachine's input hook to
 * CamOrbit and check that the camera moved. SetUp loads the empty scene before every test, plain
 * or coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.TestTools;
using UnityEngine.SceneManagement;
using Cinemachine;

[TestFixture]
public class TestPlayerInput
{
    [SetUp]
    public void Setup()
    {
        SceneManager.LoadScene("TestEmpty");
    }

    [Test]
    public void Input_LeftStickX_Left_Equals_Minus_One()
    {
        Debug.Log("Input_LeftStickX_Left_Equals_Minus_One");
        // An unconfigured LeftStickX returns 0. Returns sets it to -1 here, and the single read
        // must see that value.
        var input = Substitute.For<IPlayerInput>();
        input.LeftStickX().Returns(-1);
        Assert.IsTrue(input.LeftStickX() == -1);
    }

    [Test]
    public void Input_LeftStickX_Right_Equals_One()
    {
        Debug.Log("Input_LeftStickX_Right_Equals_One");
        var input = Substitute.For<IPlayerInput>();
        input.LeftStickX().Returns(1);
        Assert.IsTrue(input.LeftStickX() == 1);
    }

    [Test]
    public void Input_LeftStickY_Up_Equals_One()
    {
        Debug.Log("Input_LeftStickY_Up_Equals_One");
        var input = Substitute.For<IPlayerInput>();
        input.LeftStickY().Returns(1);
        Assert.IsTrue(input.LeftStickY() == 1);
    }

    [Test]
    public void Input_LeftStickY_Down_Equals_Minus_One()
    {
        Debug.Log("Input_LeftStickY_Down_Equals_Minus_One");
        var input = Substitute.For<IPlayerInput>();
        input.LeftStickY().Returns(-1);
        Assert.IsTrue(input.LeftStickY() == -1);
    }

    [Test]
    public void Input_Interact_Up_Returns_True()
    {
        Debug.Log("Input_Interact_Up_Returns_True");
        // Each button has Up, Down and Hold members. Each test below stubs one of them to true and
        // reads it back; an unstubbed one would return false.
        var input = Substitute.For<IPlayerInput>();
        input.Interact_Up().Returns(true);
        Assert.IsTrue(input.Interact_Up());
    }

    [Test]
    public void Input_Interact_Down_Returns_True()
    {
        Debug.Log("Input_Interact_Down_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Interact_Down().Returns(true);
        Assert.IsTrue(input.Interact_Down());
    }

    [Test]
    public void Input_Interact_Hold_Returns_True()
    {
        Debug.Log("Input_Interact_Hold_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Interact_Hold().Returns(true);
        Assert.IsTrue(input.Interact_Hold());
    }

    [Test]
    public void Input_Cancel_Up_Returns_True()
    {
        Debug.Log("Input_Cancel_Up_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Cancel_Up().Returns(true);
        Assert.IsTrue(input.Cancel_Up());
    }

    [Test]
    public void Input_Cancel_Down_Returns_True()
    {
        Debug.Log("Input_Cancel_Down_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Cancel_Down().Returns(true);
        Assert.IsTrue(input.Cancel_Down());
    }

    [Test]
    public void Input_Cancel_Hold_Returns_True()
    {
        Debug.Log("Input_Cancel_Hold_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Cancel_Hold().Returns(true);
        Assert.IsTrue(input.Cancel_Hold());
    }

    [Test]
    public void Input_Alternate_Up_Returns_True()
    {
        Debug.Log("Input_Alternate_Up_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Alternate_Up().Returns(true);
        Assert.IsTrue(input.Alternate_Up());
    }

    [Test]
    public void Input_Alternate_Down_Returns_True()
    {
        Debug.Log("Input_Alternate_Down_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Alternate_Down().Returns(true);
        Assert.IsTrue(input.Alternate_Down());
    }

    [Test]
    public void Input_Alternate_Hold_Returns_True()
    {
        Debug.Log("Input_Alternate_Hold_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Alternate_Hold().Returns(true);
        Assert.IsTrue(input.Alternate_Hold());
    }

    [Test]
    public void Input_Options_Up_Returns_True()
    {
        Debug.Log("Input_Options_Up_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Options_Up().Returns(true);
        Assert.IsTrue(input.Options_Up());
    }

    [Test]
    public void Input_Options_Down_Returns_True()
    {
        Debug.Log("Input_Options_Down_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Options_Down().Returns(true);
        Assert.IsTrue(input.Options_Down());
    }

    [Test]
    public void Input_Options_Hold_Returns_True()
    {
        Debug.Log("Input_Options_Hold_Returns_True");
        var input = Substitute.For<IPlayerInput>();
        input.Options_Hold().Returns(true);
        Assert.IsTrue(input.Options_Hold());
    }

    [UnityTest]
    // Use an enumerator to test player movement
    public IEnumerator Player_Moves_Left_On_Negative_Horizontal_Input()
    {
        Debug.Log("Player_Moves_Left_On_Negative_Horizontal_Input");
        // Loads the movement scene; the 0.1 s wait lets the load finish before the player is
        // created in it.
        SceneManager.LoadScene("TestInputControls");
        yield return new WaitForSeconds(0.1f);
        var player = GameObject.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        // Switches off the player's awareness component for these movement tests; the camera tests
        // leave it on.
        player.awareness.enabled = false;
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);
        // Clears the heading bias of the play-mode camera's orbital transposer, so the camera
        // heading carries no added offset while motion is checked along a world axis.
        var transposer = player.playModeCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
        transposer.m_HeadingBias = 0;
        // Each pass sets the stick to -1, lets one frame run, then resets it to 0. The next pass
        // sets -1 again before yielding, so every frame sees -1. Starting at x=0 and moving 0.2
        // per frame, the loop ends after three frames at x=-0.6.
        while (player.transform.position.x > -0.5f)
        {
            player.input.LeftStickX().Returns(-1);
            yield return null;
            // This reset leaves the stick at 0 once the loop exits.
            player.input.LeftStickX().Returns(0);
        }
        Assert.IsTrue(player.transform.position.x < -0.5f);
    }

    [UnityTest]
    // Use an enumerator to test player movement
    public IEnumerator Player_Moves_Right_On_Positive_Horizontal_Input()
    {
        Debug.Log("Player_Moves_Right_On_Positive_Horizontal_Input");
        SceneManager.LoadScene("TestInputControls");
        yield return new WaitForSeconds(0.1f);
        var player = GameObject.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        player.awareness.enabled = false;
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);
        var transposer = player.playModeCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
        transposer.m_HeadingBias = 0;
        // Mirror of the left test: the stick is held at +1 until x reaches 0.5 or more.
        while (player.transform.position.x < 0.5f)
        {
            player.input.LeftStickX().Returns(1);
            yield return null;
            player.input.LeftStickX().Returns(0);
        }
        Assert.IsTrue(player.transform.position.x > 0.5f);
    }

    [UnityTest]
    // Use an enumerator to test player movement
    public IEnumerator Player_Moves_Forward_On_Positive_Vertical_Input()
    {
        Debug.Log("Player_Moves_Forward_On_Positive_Vertical_Input");
        SceneManager.LoadScene("TestInputControls");
        yield return new WaitForSeconds(0.1f);
        var player = GameObject.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        player.awareness.enabled = false;
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);
        var transposer = player.playModeCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
        transposer.m_HeadingBias = 0;
        // LeftStickY at +1 is expected to move the player along world z, not y; the loop waits for
        // z to reach 0.5.
        while (player.transform.position.z < 0.5f)
        {
            player.input.LeftStickY().Returns(1);
            yield return null;
            player.input.LeftStickY().Returns(0);
        }
        Assert.IsTrue(player.transform.position.z > 0.5f);
    }

    [UnityTest]
    // Use an enumerator to test player movement
    public IEnumerator Player_Moves_Backwards_On_Negative_Vertical_Input()
    {
        Debug.Log("Player_Moves_Backwards_On_Negative_Vertical_Input");
        SceneManager.LoadScene("TestInputControls");
        yield return new WaitForSeconds(0.1f);
        var player = GameObject.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        player.awareness.enabled = false;
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);
        var transposer = player.playModeCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
        transposer.m_HeadingBias = 0;
        // Same loop with LeftStickY at -1, waiting for z to fall to -0.5.
        while (player.transform.position.z > -0.5f)
        {
            player.input.LeftStickY().Returns(-1);
            yield return null;
            player.input.LeftStickY().Returns(0);
        }
        Assert.IsTrue(player.transform.position.z < -0.5f);
    }

    [UnityTest]
    // Use an enumerator to test camera control
    public IEnumerator Camera_Orbits_Counter_Clockwise_On_Positive_Input()
    {
        Debug.Log("Camera_Orbits_Counter_Clockwise_On_Positive_Input");
        SceneManager.LoadScene("TestCamera");
        yield return new WaitForSeconds(0.1f);
        var player = GameObject.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        // Only CamOrbit is read in this test, through the Cinemachine hook below; the substitute
        // is not handed to movement.
        player.input = Substitute.For<IPlayerInput>();
        var camPos = player.cam.transform.position;
        player.input.CamOrbit().Returns(1);
        // CinemachineCore.GetInputAxis is a static delegate that Cinemachine calls to read named
        // input axes. This lambda ignores the name and returns CamOrbit for every axis. Being
        // static, it stays set after the test ends.
        CinemachineCore.GetInputAxis = (string a) => { return player.input.CamOrbit(); };
        // Gives the camera half a second with the axis at 1 before comparing positions.
        yield return new WaitForSeconds(0.5f);
        player.input.CamOrbit().Returns(0);
        // Only checks that the camera moved, not which way it orbited.
        Assert.AreNotEqual(camPos, player.cam.transform.position);
    }

    [UnityTest]
    // Use an enumerator to test camera control
    public IEnumerator Camera_Orbits_Clockwise_On_Negative_Input()
    {
        Debug.Log("Camera_Orbits_Clockwise_On_Negative_Input");
        SceneManager.LoadScene("TestCamera");
        yield return new WaitForSeconds(0.1f);
        var player = GameObject.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        player.input = Substitute.For<IPlayerInput>();
        var camPos = player.cam.transform.position;
        // An axis value of -1 orbits the other way; the hook, the wait and the check are the same
        // as in the test above.
        player.input.CamOrbit().Returns(-1);
        CinemachineCore.GetInputAxis = (string a) => { return player.input.CamOrbit(); };
        yield return new WaitForSeconds(0.5f);
        player.input.CamOrbit().Returns(0);
        Assert.AreNotEqual(camPos, player.cam.transform.position);
    }
}
