/*
 * Declares an NUnit fixture for placement cost with no test methods.
 */
using UnityEngine;
using UnityEngine.TestTools;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.SceneManagement;

[TestFixture]
public class TestPlacementCost
{
}
