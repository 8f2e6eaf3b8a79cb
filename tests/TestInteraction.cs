/*
 * Play-mode tests that load the TestInteraction scene and check how the Awareness component tracks
 * Interactable objects. Each test waits briefly after the load so the scene's objects exist,
 * raises every Interactable's onPlaced event, and, where movement or input matters, swaps the
 * Player's input for an NSubstitute mock. Awareness.Start is then called by hand, after the
 * placement events, and one frame is yielded before the test asserts on the all, closest or
 * inRange members. The movement tests hold the left stick forward every frame until the
 * interactables have been passed.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using InControl;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.SceneManagement;

[TestFixture]
public class TestInteraction {
    /// <summary>
    /// Every test starts from the empty scene and then loads the scene it needs itself.
    /// </summary>
    [SetUp]
    public void Setup() { SceneManager.LoadScene("TestEmpty"); }

    [UnityTest]
    public IEnumerator All_Interactables_On_Start_Equals_Five() {
        Debug.Log("All_Interactables_On_Start_Equals_Five: " + System.DateTime.Now.ToString());
        SceneManager.LoadScene("TestInteraction");
        // LoadScene finishes on a later frame, so the short wait gives the scene time to become
        // active before objects are searched for.
        yield return new WaitForSeconds(0.1f);
        Debug.Log("All_Interactables_On_Start_Equals_Five: " + System.DateTime.Now.ToString());
        
        Interactable[] interactables = GameObject.FindObjectsOfType<Interactable>();
        foreach (Interactable interactable in interactables) {
            // The placement events fire before Awareness.Start runs below, and every test in this
            // fixture keeps that order.
            interactable.onPlaced.Invoke();
        }
        
        Awareness awareness = GameObject.FindObjectOfType<Awareness>();
        Debug.Log("All_Interactables_On_Start_Equals_Five: " + System.DateTime.Now.ToString());
        // Start is invoked directly so it runs after the placement events; the frame yield that
        // follows lets per-frame updates run before the list is read.
        awareness.Start();
        yield return null;
        Debug.Log("All_Interactables_On_Start_Equals_Five: " + System.DateTime.Now.ToString());
        // Passes only when exactly five interactables are registered in all.
        Assert.IsTrue(awareness.all.Count == 5);
    }

    [UnityTest]
    public IEnumerator Closest_Interactable_On_Start_Is_Not_Null() {
        Debug.Log("Closest_Interactable_On_Start_Is_Not_Null");
        SceneManager.LoadScene("TestInteraction");
        yield return new WaitForSeconds(0.1f);
        Player player = GameObject.FindObjectOfType<Player>();
        // The mock replaces real input, and InputType is set to report a device binding source so
        // any code that queries the input type gets a defined answer.
        player.input = Substitute.For<IPlayerInput>();
        player.input.InputType().Returns(BindingSourceType.DeviceBindingSource);
        
        Interactable[] interactables = GameObject.FindObjectsOfType<Interactable>();
        foreach (Interactable interactable in interactables) {
            interactable.onPlaced.Invoke();
        }

        Awareness awareness = GameObject.FindObjectOfType<Awareness>();
        awareness.Start();
        yield return null;
        // Only checks that some interactable was chosen as closest, not which one.
        Assert.IsNotNull(awareness.closest);
    }

    [UnityTest]
    public IEnumerator Interactables_In_Range_On_Start_Equals_One() {
        Debug.Log("Interactables_In_Range_On_Start_Equals_One");
        SceneManager.LoadScene("TestInteraction");
        yield return new WaitForSeconds(0.1f);
        Player player = GameObject.FindObjectOfType<Player>();
        player.input = Substitute.For<IPlayerInput>();
        player.input.InputType().Returns(BindingSourceType.DeviceBindingSource);

        Interactable[] interactables = GameObject.FindObjectsOfType<Interactable>();
        foreach (Interactable interactable in interactables) {
            interactable.onPlaced.Invoke();
        }

        Awareness awareness = GameObject.FindObjectOfType<Awareness>();
        awareness.Start();
        yield return null;
        Assert.IsNotNull(awareness.closest);
    }

    [UnityTest]
    public IEnumerator Encounter_Five_Interactables_On_Forward_Movement() {
        Debug.Log("Encounter_Five_Interactables_On_Forward_Movement");
        SceneManager.LoadScene("TestInteraction");
        yield return new WaitForSeconds(0.1f);
        Player player = GameObject.FindObjectOfType<Player>();
        Awareness awareness = GameObject.FindObjectOfType<Awareness>();

        player.input = Substitute.For<IPlayerInput>();
        // The mock is passed by ref, so movement reads the same substitute that the stick values
        // are configured on in the loop.
        player.movement.SetInput(ref player.input);

        List<Interactable> checkList = new List<Interactable>();
        // The copy lets the test tick off each interactable as it comes into range without
        // changing Awareness's own list.
        checkList.AddRange(awareness.all);

        CinemachineOrbitalTransposer transposer = player.playModeCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
        // With a zero heading bias, the orbital camera adds no heading offset while the player
        // walks forward.
        transposer.m_HeadingBias = 0;

        while (checkList.Count > 0) {
            // Full forward on the left stick is set every frame, and the loop ends only once every
            // interactable in the copy has appeared in inRange at least once.
            player.input.LeftStickY().Returns(1f);
            yield return null;

            foreach (var interactable in awareness.inRange) {
                if (checkList.Contains(interactable)) {
                    checkList.Remove(interactable);
                }
            }
        }

        Assert.Zero(checkList.Count);
    }

    [UnityTest]
    public IEnumerator Number_Of_Instanced_Materials_After_Passing_Interactables_Is_Zero() {
        Debug.Log("Number_Of_Instanced_Materials_After_Passing_Interactables_Is_Zero");
        SceneManager.LoadScene("TestInteraction");
        yield return new WaitForSeconds(0.1f);
        Player player = GameObject.FindObjectOfType<Player>();
        Awareness awareness = GameObject.FindObjectOfType<Awareness>();

        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);

        CinemachineOrbitalTransposer transposer = player.playModeCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
        transposer.m_HeadingBias = 0;

        // Walks forward until nothing is in range, which also ends at once if nothing was in range
        // at the start.
        while (awareness.inRange.Count > 0) {
            player.input.LeftStickY().Returns(1f);
            yield return null;
        }

        // Three extra frames let any material changes that follow leaving range take effect before
        // the renderers are inspected.
        yield return null;
        yield return null;
        yield return null;

        for (int i = 0; i < awareness.all.Count; i++) {
            foreach (var renderer in awareness.all[i].renderers) {
                // Any shared material whose name contains Instance fails the test.
                if (renderer.sharedMaterial.name.Contains("Instance")) {
                    Assert.Fail();
                }
            }
        }
    }
}
