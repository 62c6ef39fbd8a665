/*
 * Builds the per-campaign spell table in the constructor and stores it in AvailableSpells,
 * inherited from SpellSetupAbstract. Each campaign maps all seven spell kinds to an int. The first
 * campaign uses 0 throughout and every later campaign uses 1, so only the first campaign differs.
 */
using System.Collections.Generic;
using GameLogicBase;

public class SpellSetup : SpellSetupAbstract
{
    /// <summary>
    /// Each construction builds fresh dictionaries, so two instances never share or alter each
    /// other's tables.
    /// </summary>
    public SpellSetup()
    {
        // Outer keys are campaigns and inner keys are the seven spell kinds. FirstCampaign maps
        // every kind to 0, while SecondCampaign, ThirdCampaign, FourthCampaign, Update and
        // SecondUpdate map every kind to 1. Update and SecondUpdate list AddTime before AddMoves,
        // which changes nothing because entries are found by key. A campaign left out here would
        // make an indexer lookup throw KeyNotFoundException, and a duplicate key in any
        // initializer throws ArgumentException when the constructor runs.
        AvailableSpells = new Dictionary<Campaign, Dictionary<SpellKind, int>>
        {
            {
                Campaign.FirstCampaign,
                new Dictionary<SpellKind, int>
                {
                    {SpellKind.TimeFreeze, 0},
                    {SpellKind.Shuffle, 0},
                    {SpellKind.Joker, 0},
                    {SpellKind.Mega, 0},
                    {SpellKind.Killer, 0},
                    {SpellKind.AddMoves, 0},
                    {SpellKind.AddTime, 0}
                }
            },
            {
                Campaign.SecondCampaign,
                new Dictionary<SpellKind, int>
                {
                    {SpellKind.TimeFreeze, 1},
                    {SpellKind.Shuffle, 1},
                    {SpellKind.Joker, 1},
                    {SpellKind.Mega, 1},
                    {SpellKind.Killer, 1},
                    {SpellKind.AddMoves, 1},
                    {SpellKind.AddTime, 1}
                }
            },
            {
                Campaign.ThirdCampaign,
                new Dictionary<SpellKind, int>
                {
                    {SpellKind.TimeFreeze, 1},
                    {SpellKind.Shuffle, 1},
                    {SpellKind.Joker, 1},
                    {SpellKind.Mega, 1},
                    {SpellKind.Killer, 1},
                    {SpellKind.AddMoves, 1},
                    {SpellKind.AddTime, 1}
                }
            },
            {
                Campaign.FourthCampaign,
                new Dictionary<SpellKind, int>
                {
                    {SpellKind.TimeFreeze, 1},
                    {SpellKind.Shuffle, 1},
                    {SpellKind.Joker, 1},
                    {SpellKind.Mega, 1},
                    {SpellKind.Killer, 1},
                    {SpellKind.AddMoves, 1},
                    {SpellKind.AddTime, 1}
                }
            },
            {
                Campaign.Update,
                new Dictionary<SpellKind, int>
                {
                    {SpellKind.TimeFreeze, 1},
                    {SpellKind.Shuffle, 1},
                    {SpellKind.Joker, 1},
                    {SpellKind.Mega, 1},
                    {SpellKind.Killer, 1},
                    {SpellKind.AddTime, 1},
                    {SpellKind.AddMoves, 1}
                }
            },
            {
                Campaign.SecondUpdate,
                new Dictionary<SpellKind, int>
                {
                    {SpellKind.TimeFreeze, 1},
                    {SpellKind.Shuffle, 1},
                    {SpellKind.Joker, 1},
                    {SpellKind.Mega, 1},
                    {SpellKind.Killer, 1},
                    {SpellKind.AddTime, 1},
                    {SpellKind.AddMoves, 1}
                }
            }
        };
    }
}
