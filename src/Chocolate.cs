/*
 * Chocolate is a board blocker that spreads. Every Chocolate adds itself to the static Instances
 * list in ManualStart and leaves it in KillSilent. The static EatNeighbour walks that list and
 * picks one chocolate and one of its orthogonal neighbours to eat. Eating locks game logic, spawns
 * a new chocolate on the victim's cell that slides in from the eater's position, and unlocks when
 * that move ends. Chocolate never swaps, moves, shuffles or burns through matches, and it burns
 * when a neighbour is killed unless its cell is caged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chocolate : CandyObject {
    /// <summary>
    /// Registry of live chocolates that EatNeighbour scans; ManualStart adds to it and KillSilent
    /// removes from it.
    /// </summary>
    public static List<Chocolate> Instances = new List<Chocolate>();

    /// <summary>
    /// Pairs one chocolate with the neighbours it could eat, so a victim is always picked together
    /// with its own eater.
    /// </summary>
    private class VictimInfo {
        public Chocolate Chocolate;
        public List<CandyObject> Victims = new List<CandyObject>();
    }

    /// <summary>
    /// Rebuilt from the current board on every read, not cached.
    /// </summary>
    public List<CandyObject> EatableNeighbours {
        get {
            return GetEatableNeighbours();
        }
    }

    /// <summary>
    /// Adds the new chocolate to Instances so later EatNeighbour calls include it, then runs base
    /// setup and plays the spawn sound.
    /// </summary>
    public void ManualStart(Cell cell) {
        Instances.Add(this);
        base.ManualStart(cell);
        SoundUtils.PlaySound(SoundFxManager.instance.ChocolateSpawn, 1f);
    }

    /// <summary>
    /// Makes at most one chocolate eat one neighbour, and returns without action when nothing can
    /// be eaten. Candidates are gathered from every chocolate that can spread. If any of them can
    /// eat a plain NormalCandy, only those pairs stay. Example: A can eat a NormalCandy and a
    /// LineCandy, and B can eat only a LineCandy; the pool shrinks to A with just the NormalCandy,
    /// so that candy is eaten.
    /// </summary>
    public static void EatNeighbour() {
        if (Instances.Count == 0)
        {
            return;
        }
        var victims = new List<VictimInfo>();
        List<CandyObject> collection;
        foreach (var instance in Chocolate.Instances)
        {
            // Caged chocolates are skipped.
            if (!instance.CanSpread())
            {
                continue;
            }
            collection = instance.EatableNeighbours;
            if (collection.Count > 0)
            {
                victims.Add(new VictimInfo { Chocolate = instance, Victims = collection});
            }
        }
        if (victims.Count == 0) {
            return;
        }
        var normalVictims = new List<VictimInfo>();
        foreach (var info in victims)
        {
            collection = new List<CandyObject>();
            foreach (CandyObject candyObject in info.Victims)
            {
                // This is an exact type test, so subclasses of NormalCandy do not count as plain
                // victims.
                if (candyObject.GetType() == typeof(NormalCandy)) {
                    collection.Add(candyObject);
                }
            }
            if (collection.Count > 0) {
                normalVictims.Add(new VictimInfo { Chocolate = info.Chocolate, Victims = collection});
            }
        }
        if (normalVictims.Count > 0) {
            victims = normalVictims;
        }

        // The eater is drawn first and then a victim from its own list, so a chocolate with many
        // victims is no likelier to be picked than one with a single victim.
        int index = The.gameLogic.RandomRange(0, victims.Count);
        VictimInfo victimInfo = victims[index];
        Chocolate chocolate = victimInfo.Chocolate;
        
        index = The.gameLogic.RandomRange(0, victimInfo.Victims.Count);
        CandyObject victim = victimInfo.Victims[index];
        chocolate.Eat(victim);
    }

    /// <summary>
    /// Emits 30 particles from the child spawn_particles, tinted by the color number. Values 1 to 6
    /// each pick their own tint and any other value gives white. Does nothing if the child is
    /// missing.
    /// </summary>
    public void SpawnColor(int color) {
        Transform spawnParticles = transform.FindChild("spawn_particles");
        if (spawnParticles != null) {
            var particles = spawnParticles.GetComponent<ParticleSystem>();
            Color startColor;
            switch (color) {
                case 1: {
                    startColor = new Color(0.0f, 1f, 0.0f);
                    break;
                }
                case 2: {
                    startColor = new Color(1f, 0.0f, 0.0f);
                    break;
                }
                case 3: {
                    startColor = new Color(1f, 1f, 0.0f);
                    break;
                }
                case 4: {
                    startColor = new Color(1f, 0.0f, 1f);
                    break;
                }
                case 5: {
                    startColor = new Color(1f, 0.5f, 0.0f);
                    break;
                }
                case 6: {
                    startColor = new Color(0.0f, 0.0f, 1f);
                    break;
                }
                default: {
                    startColor = new Color(1f, 1f, 1f);
                    break;
                }
            }
            particles.startColor = startColor;
            particles.Emit(30);
        }
    }

    /// <summary>
    /// Game logic stays locked from here until TargetReached runs at the end of the new chocolate's
    /// move. The new chocolate starts at the eater's local position and moves to the victim's cell.
    /// The victim's color is read before the victim is killed and is passed to AddChocolate. The
    /// victim is then removed with no animation and with killJelly false.
    /// </summary>
    public void Eat(CandyObject victim) {
        The.gameLogic.Lock();
        Cell cell = victim.Cell;
        int color = (int) victim.GetColor();
        Chocolate chocolate = cell.AddChocolate(color);
        chocolate.transform.localPosition = transform.localPosition;
        chocolate.SetCell(cell, TargetReached, false, true, false);
        victim.KillWithoutAnimation();
        victim.Kill(false, null, false);
    }
    private void TargetReached() {
        The.gameLogic.Unlock();
    }

    public override bool CanSwap(CandyObject b, bool checkReady) {
        return false;
    }

    protected override bool ActivateOnSwapPrivate(CandyObject b) {
        return false;
    }

    /// <summary>
    /// Marks that a chocolate died, adds score and plays the kill effect while locked, waits
    /// delayBeforeDestory seconds, then unlocks and kills itself.
    /// </summary>
    protected override IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId) {
        The.gameLogic.anyChocolateKilled = true;
        Lock();
        AddScores();
        KillEffect();
        yield return new WaitForSeconds(delayBeforeDestory);
        Unlock();
        Kill(false, comboId);
    }

    /// <summary>
    /// Virtual so that subclasses can change or drop the kill reward.
    /// </summary>
    protected virtual void AddScores() {
        The.gameLogic.AddScoreNoMult(ScoresSetup.chocolateKill, gameObject, ColorKind.Random, false);
    }

    public override bool CanBurn() {
        return false;
    }

    public override void CheckBurnPrivate(bool forced) {
    }

    public override ItemKind GetKind() {
        return ItemKind.Chocolate;
    }

    public override ColorKind GetColor() {
        return ColorKind.Random;
    }

    /// <summary>
    /// Removal from Instances here stops a dead chocolate from spreading; the kill is also flagged
    /// for game logic.
    /// </summary>
    public override void KillSilent(bool stopCoroutines, bool effect) {
        Instances.Remove(this);
        The.gameLogic.anyChocolateKilled = true;
        base.KillSilent(stopCoroutines, effect);
    }

    protected override void KillEffect() {
        SoundUtils.PlaySound(SoundFxManager.instance.ChocolateDestoryed, 1f);
        if (GamePrefabs.instance.chocolateParticles) {
            Instantiate(GamePrefabs.instance.chocolateParticles, transform.position, Quaternion.identity);
        }
        base.KillEffect();
    }

    /// <summary>
    /// Collects the orthogonal neighbours that pass CanEat, in Neighbours4 order.
    /// </summary>
    private List<CandyObject> GetEatableNeighbours() {
        var candyObjectList = new List<CandyObject>();
        foreach (var xY in GameLogic.Neighbours4)
        {
            var neighbour = Cell.GetNeighbour(xY.x, xY.y);
            if (CanEat(neighbour))
            {
                candyObjectList.Add(neighbour);   
            }
        }
        return candyObjectList;
    }

    /// <summary>
    /// A killed neighbour starts this chocolate's burn, unless its cell is caged.
    /// </summary>
    public override void OnNeighbourKilled(int comboId) {
        if (!Cell.cage) {
            BurnCoroutine(true, false, comboId);
        }
    }

    public bool CanSpread() {
        return !Cell.cage;
    }

    /// <summary>
    /// A neighbour is edible when it is present, movable, and neither another chocolate nor a
    /// harvest candy.
    /// </summary>
    public static bool CanEat(CandyObject n) {
        return n != null && n.CanMove() && !(n is Chocolate) && !(n is HarvestCandy);
    }

    public override bool CanShuffle() {
        return false;
    }

    public override bool CanMoveUser() {
        return false;
    }

    public override bool CanMoveInternal() {
        return false;
    }

    /// <summary>
    /// Lower row numbers rate higher: row 0 gives 1000 and row 3 gives 970.
    /// </summary>
    public override int GetEstimatedScore() {
        return 1000 - Cell.row*10;
    }

    /// <summary>
    /// Always passes killJelly false, whatever the caller asked.
    /// </summary>
    public override void Kill(bool killNeighbours, int? comboId = null, bool killJelly = true) {
        base.Kill(killNeighbours, comboId, false);
    }

}
