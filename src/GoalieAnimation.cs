/*
 * An empty StateMachineBehaviour subclass that overrides nothing and adds no behaviour.
 */
using UnityEngine;

public class GoalieAnimation : StateMachineBehaviour
{

}
