/*
 * Each test first loads the TestEmpty scene, then instantiates the Camera prefab from Resources
 * and checks one thing: that it has a Cinemachine brain component, or that its position is the
 * world origin.
 */
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

[TestFixture]
public class TestCamera
{
    [SetUp]
    public void Setup()
    {
        SceneManager.LoadScene("TestEmpty");
    }

    [Test]
    public void CinemachineBrain_Is_Not_Null()
    {
        Debug.Log("CinemachineBrain_Is_Not_Null");
        Camera cam = Object.Instantiate(Resources.Load<Camera>("Prefabs/Camera"));
        Assert.IsNotNull(cam.GetComponent<Cinemachine.CinemachineBrain>());
    }

    [Test]
    public void Default_Position_Is_Zero()
    {
        Debug.Log("Default_Position_Is_Zero");
        Camera cam = Object.Instantiate(Resources.Load<Camera>("Prefabs/Camera"));
        Assert.True(cam.transform.position == Vector3.zero);
    }
}
