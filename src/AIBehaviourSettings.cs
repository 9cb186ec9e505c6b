/*
 * Tunable values for a shopper, kept as an asset. ShopperAI reads them for how often it acts, how
 * patient it is, how it gains satisfaction, path costs and how far ahead it checks.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AiBehaviourSettings", menuName = "AI/BehaviourSettings", order = 1)]
public class AIBehaviourSettings : ScriptableObject
{
    public int speed = 5;
    public float patience = 0.5f; //[0,1], 0 no patience, 1 infinite patience
    public float inspectionSpeed = 1;
    public int satisfactionGain = 100;
    public int satisfactionLoss = 1;
    public float targetPreference = 0.5f; //[0,1], 0 cheap items, 1 expensive items
    public int offPathCost = 2;
    public int pathLookAhead = 3;
}
