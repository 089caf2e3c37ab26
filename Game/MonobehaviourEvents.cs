/*
 * Inherits all behaviour from MonoEvents without adding or overriding any member.
 */
using ObjectPool.Base;
using UnityEngine;

public class MonobehaviourEvents : MonoEvents
{
    
}
