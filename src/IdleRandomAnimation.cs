/*
 * Each time the animator enters this state machine, this sets an integer idle parameter. The first
 * entry selects idle 3, and every Default_idle_cycle-th entry selects a random idle from 0 to
 * Idle_count minus 1.
 */
using UnityEngine;

public class IdleRandomAnimation : StateMachineBehaviour
{
    [SerializeField]
    private string Name_idle_param;

    [SerializeField]
    private int Idle_count;

    [SerializeField]
    private int Default_idle_cycle;

    private int _cnt = 1;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash, UnityEngine.Animations
        .AnimatorControllerPlayable controller)
    {
        base.OnStateMachineEnter(animator, stateMachinePathHash, controller);
        // With Default_idle_cycle 3, the entries go: 3, unchanged, random (the count resets to 0,
        // then becomes 1), then 3 again. With a cycle of 1, the random pick overrides the 3 on
        // every entry.
        if (_cnt == 1)
        {
            animator.SetInteger(Name_idle_param, 3);
        }

        if (_cnt == Default_idle_cycle)
        {
            animator.SetInteger(Name_idle_param, Random.Range(0, Idle_count));
            _cnt = 0;
        }

        _cnt++;
    }
}
