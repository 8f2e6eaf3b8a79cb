/*
 * Declares an NUnit fixture for the anvil minigame that holds no tests.
 */
using NUnit.Framework;

[TestFixture]
public class TestAnvilMinigame
{
}
