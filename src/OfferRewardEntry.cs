/*
 * Pairs two GameObject references; [Serializable] lets Unity save them as fields of other
 * components.
 */
using UnityEngine;
using System;

[Serializable]
public class OfferRewardEntry {
  public GameObject rewardImage;
  public GameObject rewardCounter;
}
