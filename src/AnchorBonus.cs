/*
 * Adds nothing to BonusBase; all behaviour, such as the spinning, is inherited.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnchorBonus : BonusBase
{
}
