/*
 * Checks that four NPC prefabs (Villager_Male, Villager_Female, Farmer_Male and Tailor_Female)
 * each carry an Animator, NavMeshAgent, Rigidbody, Interactable and MonoAgent. Every test follows
 * the same steps: log its own name, load the prefab from Resources by path, clone it into the
 * scene, and assert that one component exists on the clone. The result is five tests per prefab,
 * twenty in all. No test shares objects with another; the SetUp scene load is the only step that
 * runs before each of them.
 */
using System;

using NUnit;
using NUnit.Framework;
using NSubstitute;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using UnityEngine.AI;

[TestFixture]
public class TestNPC
{

	/// <summary>
	/// Runs before every test in this fixture. LoadScene in single mode replaces the loaded scenes,
	/// which removes clones left over from earlier tests. The load is not immediate and finishes on
	/// a later frame.
	/// </summary>
	[SetUp]
	public void Setup()
	{
		SceneManager.LoadScene("TestEmpty");
	}

	[Test]
	public void Villager_Male_Has_Animator ()
	{
		Debug.Log("Villager_Male_Has_Animator");
		// Resources.Load<MonoAgent> finds the prefab under a Resources folder and returns its
		// MonoAgent component. It returns null if the path is wrong or the prefab has no
		// MonoAgent, and Instantiate then throws, so the test errors before the assert runs.
		// Instantiating a component clones its whole GameObject and returns the clone's matching
		// component.
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Male"));
		// GetComponent only searches the clone's own GameObject, not its children, so a component
		// placed on a child object fails this check.
		Assert.IsNotNull(npc.GetComponent<Animator>());
	}
	[Test]
	public void Villager_Male_Has_NavMeshAgent ()
	{
		Debug.Log("Villager_Male_Has_NavMeshAgent");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Male"));
		Assert.IsNotNull(npc.GetComponent<NavMeshAgent>());
	}
	[Test]
	public void Villager_Male_Has_Rigidbody ()
	{
		Debug.Log("Villager_Male_Has_Rigidbody");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Male"));
		Assert.IsNotNull(npc.GetComponent<Rigidbody>());
	}
	[Test]
	public void Villager_Male_Has_Interactable ()
	{
		Debug.Log("Villager_Male_Has_Interactable");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Male"));
		Assert.IsNotNull(npc.GetComponent<Interactable>());
	}
	[Test]
	public void Villager_Male_Has_MonoAgent ()
	{
		Debug.Log("Villager_Male_Has_MonoAgent");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Male"));
		Assert.IsNotNull(npc.GetComponent<MonoAgent>());
	}

	[Test]
	public void Villager_Female_Has_Animator ()
	{
		Debug.Log("Villager_Female_Has_Animator");
		// Same five checks as the male villager, run against the female villager prefab.
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Female"));
		Assert.IsNotNull(npc.GetComponent<Animator>());
	}
	[Test]
	public void Villager_Female_Has_NavMeshAgent ()
	{
		Debug.Log("Villager_Female_Has_NavMeshAgent");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Female"));
		Assert.IsNotNull(npc.GetComponent<NavMeshAgent>());
	}
	[Test]
	public void Villager_Female_Has_Rigidbody ()
	{
		Debug.Log("Villager_Female_Has_Rigidbody");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Female"));
		Assert.IsNotNull(npc.GetComponent<Rigidbody>());
	}
	[Test]
	public void Villager_Female_Has_Interactable ()
	{
		Debug.Log("Villager_Female_Has_Interactable");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Female"));
		Assert.IsNotNull(npc.GetComponent<Interactable>());
	}
	[Test]
	public void Villager_Female_Has_MonoAgent ()
	{
		Debug.Log("Villager_Female_Has_MonoAgent");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Female"));
		Assert.IsNotNull(npc.GetComponent<MonoAgent>());
	}

	[Test]
	public void Farmer_Male_Has_Animator ()
	{
		Debug.Log("Farmer_Male_Has_Animator");
		// Same checks for the farmer prefab; only the Resources path differs.
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Farmer_Male"));
		Assert.IsNotNull(npc.GetComponent<Animator>());
	}
	[Test]
	public void Farmer_Male_Has_NavMeshAgent ()
	{
		Debug.Log("Farmer_Male_Has_NavMeshAgent");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Farmer_Male"));
		Assert.IsNotNull(npc.GetComponent<NavMeshAgent>());
	}
	[Test]
	public void Farmer_Male_Has_Rigidbody ()
	{
		Debug.Log("Farmer_Male_Has_Rigidbody");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Farmer_Male"));
		Assert.IsNotNull(npc.GetComponent<Rigidbody>());
	}
	[Test]
	public void Farmer_Male_Has_Interactable ()
	{
		Debug.Log("Farmer_Male_Has_Interactable");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Farmer_Male"));
		Assert.IsNotNull(npc.GetComponent<Interactable>());
	}
	[Test]
	public void Farmer_Male_Has_MonoAgent ()
	{
		Debug.Log("Farmer_Male_Has_MonoAgent");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Farmer_Male"));
		Assert.IsNotNull(npc.GetComponent<MonoAgent>());
	}

	[Test]
	public void Tailor_Female_Has_Animator ()
	{
		Debug.Log("Tailor_Female_Has_Animator");
		// Same checks for the tailor prefab.
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Tailor_Female"));
		Assert.IsNotNull(npc.GetComponent<Animator>());
	}
	[Test]
	public void Tailor_Female_Has_NavMeshAgent ()
	{
		Debug.Log("Tailor_Female_Has_NavMeshAgent");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Tailor_Female"));
		Assert.IsNotNull(npc.GetComponent<NavMeshAgent>());
	}
	[Test]
	public void Tailor_Female_Has_Rigidbody ()
	{
		Debug.Log("Tailor_Female_Has_Rigidbody");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Tailor_Female"));
		Assert.IsNotNull(npc.GetComponent<Rigidbody>());
	}
	[Test]
	public void Tailor_Female_Has_Interactable ()
	{
		Debug.Log("Tailor_Female_Has_Interactable");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Tailor_Female"));
		Assert.IsNotNull(npc.GetComponent<Interactable>());
	}
	[Test]
	public void Tailor_Female_Has_MonoAgent ()
	{
		Debug.Log("Tailor_Female_Has_MonoAgent");
		var npc = UnityEngine.Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Tailor_Female"));
		Assert.IsNotNull(npc.GetComponent<MonoAgent>());
	}
}
