/*
 * Concrete campaign setup that adds no members to CampaignSetupAbstract.
 */
using GameLogicBase;
using UnityEngine;

public class CampaignSetup : CampaignSetupAbstract
{
}
