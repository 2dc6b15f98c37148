/*
 * Holds the whole saved state of one game: maze position and cell grids, scores, lives, money,
 * tutorial flags, chosen and unlocked items and upgrades, encountered enemies, and stage and room
 * ranks. Reset sets game-start values, and the constructor ends by calling it. ResetStageDatas
 * clears only what belongs to the current stage, keeping money, lives, unlocks and the chosen
 * build. Copy fills this object from another one field by field. The unlock methods turn a name
 * into a new item or upgrade through the GetItemByName and GetUpgradeByName switches. These
 * methods and FinishRoom call SP_Game.UnlockAchievement once counts reach fixed thresholds.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Screens;

namespace IxnoVik.GlobalDataClasses
{
    //Complete Global Save of one game
    public class PlayerDatas
    {
        // Sizes of ChosenItemsArray and ChosenUpgradesArray: the item and upgrade slots of a build.
        public const int NUMBER_OF_ITEMS = 4;
        public const int NUMBER_OF_UPGRADES = 3;

        //1 Object for the whole game
        public float MazePositionX;
        public float MazePositionY;

        //MazeData
        public bool[,] LockedCells;             //n'est plus sauvegardé
        public bool[,] RevealedCells;           //n'est plus sauvegardé
        public bool[,] ActivatedCells;          //n'est plus sauvegardé
        /// <summary>
        /// Cell of the room last unlocked. FinishRoom records its RoomScore at this cell, and Reset
        /// and ResetStageDatas set it to -1.
        /// </summary>
        public int UnlockCellX;
        public int UnlockCellY;

        /// <summary>
        /// Both scores are cleared by Reset and by ResetStageDatas.
        /// </summary>
        public int StageScore;
        public int PreviousStageScore;
        /// <summary>
        /// NbLives is refilled to MaxLives by UseRepairKit, and whenever a life slot or a fourth
        /// life part raises MaxLives.
        /// </summary>
        public int NbLives;
        public int MaxLives;
        /// <summary>
        /// A separate pair of life counts, starting at 8 of 8 after Reset. In this class only Reset
        /// and Copy change them.
        /// </summary>
        public int BR_NbLives;
        public int BR_MaxLives;
        public int Money;
        /// <summary>
        /// Counts collected life parts. UnlockSupply turns every fourth one into an extra maximum
        /// life and sets the count back to 0.
        /// </summary>
        public int NbRepairKits;
        /// <summary>
        /// Incremented by Supply_Key and cleared when the stage is reset.
        /// </summary>
        public int NbKeys;

        public bool IsTutoPassed;
        public bool IsShopTutoPassed;

        public bool TutoFlagPassed;
        public bool TutoOrderPassed;

        public bool MoneyAndFlagAvailable;
        public bool NewItemsInShop;

        /// <summary>
        /// Holds a category prefix plus the name, e.g. Supplies/Supply_Key. Bought unlocks leave it
        /// unchanged.
        /// </summary>
        public string UnlockedItem;             //only used to for store displaying

        public bool MovingSwitch;
        public bool BlockSwitch;
        public bool LifePartObtained;
        public bool ScanObtained;

        public Difficulty Difficulty;

        /// <summary>
        /// Slots of the current build. Copy puts the source's instances into these slots rather
        /// than duplicating them.
        /// </summary>
        public GenericItem[] ChosenItemsArray = new GenericItem[NUMBER_OF_ITEMS];

        public GenericUpgrade[] ChosenUpgradesArray = new GenericUpgrade[NUMBER_OF_UPGRADES];

        public float TimeElapsed;

        /// <summary>
        /// The capacity of 20 only presizes the list; its count starts at 0.
        /// </summary>
        public List<GenericItem> AvailableItemsList = new List<GenericItem>(20);

        public List<GenericUpgrade> AvailableUpgradesList = new List<GenericUpgrade>(20);

        public int NbRoomCompleted;

        /// <summary>
        /// Filled through EncounterEnemy, which stores each name at most once.
        /// </summary>
        public List<string> EncounteredEnemies = new List<string>(40);

        //sauvegarde par lvl
        public char[] StageRanks = new char[7];
        /// <summary>
        /// One entry per finished room, added by FinishRoom with the unlock cell and the rank.
        /// </summary>
        public List<RoomScore> RoomScores = new List<RoomScore>(20);

        public PlayerDatas()
        {
            for (int i = 0; i < AvailableItemsList.Count; ++i)
            {
                AvailableItemsList[i].Initialize();
            }

            for (int i = 0; i < AvailableUpgradesList.Count; ++i)
            {
                AvailableUpgradesList[i].Initialize();
            }

            // Reset runs last, so every field starts from its game-start value.
            Reset();
        }

        //Resets all values to 0 (not File)
        public void Reset()
        {
            RoomScores.Clear();
            StageRanks = new char[7];

            // Each of the seven stage ranks starts at 'F'.
            for (int i = 0; i < 7; ++i)
                StageRanks[i] = 'F';

            // The maze grids are dropped to null. Copy rebuilds them only when the source has all
            // three grids.
            LockedCells = null;
            RevealedCells = null;
            ActivatedCells = null;
            MazePositionX = -1;
            MazePositionY = -1;
            UnlockCellX = -1;
            UnlockCellY = -1;
            StageScore = 0;
            PreviousStageScore = 0;
            Money = 0;
            // A new game starts with 4 of 4 lives, 8 of 8 BR lives, and no money, keys or life
            // parts.
            NbLives = 4;
            MaxLives = 4;
            BR_NbLives = 8;
            BR_MaxLives = 8;
            NbRepairKits = 0;
            NbKeys = 0;
            NbRoomCompleted = 0;
            
            MovingSwitch = false;
            LifePartObtained = false;
            ScanObtained = false;
            BlockSwitch = false;
            IsTutoPassed = false;
            IsShopTutoPassed = false;

            TutoFlagPassed = false;
            TutoOrderPassed = false;

            MoneyAndFlagAvailable = false;
            NewItemsInShop = false;

            Difficulty = Difficulty.Normal;
            TimeElapsed = 0.0f;
            // The unlock lists and encountered enemies are emptied. The build slots are set to
            // null without reallocating the arrays, so their lengths stay NUMBER_OF_ITEMS and
            // NUMBER_OF_UPGRADES.
            AvailableUpgradesList.Clear();
            AvailableItemsList.Clear();
            EncounteredEnemies.Clear();

            for (int i = 0; i < ChosenItemsArray.Length; ++i)
            {
                ChosenItemsArray[i] = null;
            }

            for (int i = 0; i < ChosenUpgradesArray.Length; ++i)
            {
                ChosenUpgradesArray[i] = null;
            }

            // Empty string rather than null, so it holds a string after every Reset.
            UnlockedItem = "";
        }

        /// <summary>
        /// Overwrites this object's values with those of datas. Scalar fields are assigned directly
        /// and the maze grids are copied cell by cell. Available items and upgrades go through
        /// GetCopy, while the chosen build slots receive the same instances as datas.
        /// </summary>
        public void Copy(PlayerDatas datas)
        {
            this.MazePositionX = datas.MazePositionX;
            this.MazePositionY = datas.MazePositionY;
            this.UnlockCellX = datas.UnlockCellX;
            this.UnlockCellY = datas.UnlockCellY;
            this.StageScore = datas.StageScore;
            this.NbLives = datas.NbLives;
            this.MaxLives = datas.MaxLives;
            this.BR_NbLives = datas.BR_NbLives;
            this.BR_MaxLives = datas.BR_MaxLives;
            this.Money = datas.Money;
            this.NbRepairKits = datas.NbRepairKits;
            this.NbKeys = datas.NbKeys;
            this.PreviousStageScore = datas.PreviousStageScore;
            this.IsTutoPassed = datas.IsTutoPassed;
            this.IsShopTutoPassed = datas.IsShopTutoPassed;
            this.TutoFlagPassed = datas.TutoFlagPassed;
            this.TutoOrderPassed = datas.TutoOrderPassed;
            this.MoneyAndFlagAvailable = datas.MoneyAndFlagAvailable;
            this.NewItemsInShop = datas.NewItemsInShop;
            this.UnlockedItem = datas.UnlockedItem;
            this.MovingSwitch = datas.MovingSwitch;
            this.BlockSwitch = datas.BlockSwitch;
            this.LifePartObtained = datas.LifePartObtained;
            this.ScanObtained = datas.ScanObtained;
            this.Difficulty = datas.Difficulty;
            this.TimeElapsed = datas.TimeElapsed;
            this.NbRoomCompleted = datas.NbRoomCompleted;

            // The fixed counts assume both objects still have their default array sizes.
            for (int i = 0; i < 7; ++i)
            {
                StageRanks[i] = datas.StageRanks[i];
            }
            for (int i = 0; i < NUMBER_OF_ITEMS; ++i)
            {
                ChosenItemsArray[i] = datas.ChosenItemsArray[i];
            }
            for (int i = 0; i < NUMBER_OF_UPGRADES; ++i)
            {
                ChosenUpgradesArray[i] = datas.ChosenUpgradesArray[i];
            }
            for (int i = 0; i < datas.RoomScores.Count; ++i)
            {
                this.RoomScores.Add(datas.RoomScores[i]);
            }

            /* Maze Datas */

            int width = 0, height = 0;
            // The grids are copied only when the source has all three; otherwise this object's
            // grids stay as they were. Dimensions come from LockedCells, so a 5x6 source gives
            // three new 5x6 arrays.
            if (datas.LockedCells != null && datas.RevealedCells != null && datas.ActivatedCells != null)
            {
                width = datas.LockedCells.GetLength(0);
                height = datas.LockedCells.GetLength(1);
                LockedCells = new bool[width, height];
                RevealedCells = new bool[width, height];
                ActivatedCells = new bool[width, height];
                for (int i = 0; i < width; ++i)
                {
                    for (int j = 0; j < height; ++j)
                    {
                        LockedCells[i, j] = datas.LockedCells[i, j];
                        RevealedCells[i, j] = datas.RevealedCells[i, j];
                        ActivatedCells[i, j] = datas.ActivatedCells[i, j];
                    }
                }
            }

            /* Chest Datas */

            this.AvailableItemsList.Clear();
            // Each available item is passed through GetCopy with false rather than added directly,
            // unlike the chosen build slots above.
            for (int i = 0; i < datas.AvailableItemsList.Count; ++i)
            {
                AvailableItemsList.Add(GenericItem.GetCopy(datas.AvailableItemsList[i], false));
            }

            this.AvailableUpgradesList.Clear();
            for (int i = 0; i < datas.AvailableUpgradesList.Count; ++i)
            {
                AvailableUpgradesList.Add(GenericUpgrade.GetCopy(datas.AvailableUpgradesList[i], false));
            }

            // Enemy names are strings, added one by one into the cleared list.
            this.EncounteredEnemies.Clear();
            for (int i = 0; i < datas.EncounteredEnemies.Count; ++i)
            {
                this.EncounteredEnemies.Add(datas.EncounteredEnemies[i]);
            }
        }

        //Reset all stage specific data (used when player dies)
        public void ResetStageDatas()
        {
            // Only room scores, keys, maze data, stage scores, the moving, block and scan switches
            // and UnlockedItem are cleared. Money, lives, life parts, unlocks, the build, tutorial
            // flags, difficulty, stage ranks, completed room count and elapsed time are kept.
            RoomScores.Clear();

            NbKeys = 0;
            LockedCells = null;
            RevealedCells = null;
            ActivatedCells = null;
            MazePositionX = -1;
            MazePositionY = -1;
            UnlockCellX = -1;
            UnlockCellY = -1;
            StageScore = 0;
            PreviousStageScore = 0;
            MovingSwitch = false;
            ScanObtained = false;
            BlockSwitch = false;
            UnlockedItem = "";
        }

        public void UseRepairKit()
        {
            // Refills current lives to the maximum. NbRepairKits is neither read nor changed here.
            NbLives = MaxLives;
        }

        public void UnlockItem(string itemName, bool bought)
        {
            // A fresh instance is built from the name, appended, and then initialized. An unknown
            // name gives null and adds nothing. No duplicate check is made, so unlocking a name
            // twice adds a second instance that also counts toward the achievements.
            GenericItem g = GetItemByName(itemName);
            if (g != null)
            {
                AvailableItemsList.Add(g);
                AvailableItemsList[AvailableItemsList.Count - 1].Initialize();

                // Only unlocks that were not bought set UnlockedItem. For example,
                // UnlockItem("Equipment_Mine", false) sets Equipements/Equipment_Mine.
                if (!bought)
                    UnlockedItem = "Equipements/" + itemName;
            }

            //check game achievement
            if(!ItemChoiceScreen.ARCADE_MODE)
            {
                // ACH_STUFFED needs at least 10 items and 10 upgrades; ACH_COLLECT_THEM_ALL needs
                // 40 combined. These checks run even when the name was unknown, and again on every
                // later unlock.
                if (AvailableItemsList.Count >= 10 && AvailableUpgradesList.Count >= 10)
                    SP_Game.UnlockAchievement("ACH_STUFFED");

                if (AvailableItemsList.Count + AvailableUpgradesList.Count >= 40)
                    SP_Game.UnlockAchievement("ACH_COLLECT_THEM_ALL");
            }
        }

        /// <summary>
        /// Maps an exact, case-sensitive name to a new item built with the global content manager.
        /// Each call creates a new object. Any other name, including null, falls to default and
        /// gives null.
        /// </summary>
        public GenericItem GetItemByName(string name)
        {
            switch (name)
            {
                case "Equipment_Rapid_Shoot":
                    return new RapidShoot(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Turret":
                    return new AutoTurretItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_EMP_Bomb":
                    return new EmpBombItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Mine":
                    return new MineItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Shield":
                    return new Shield(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Dash":
                    return new SpeedBoostItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_SlowArea":
                    return new SlowAreaItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Triple_Shoot":
                    return new TripleShoot(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Time_Paradox":
                    return new TimeParadoxItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_CircleAttack":
                    return new CircleAttackItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Multi_Shoot":
                    return new MultiShootItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Energizer":
                    return new EnergizerItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Barrel_Roll":
                    return new BarrelRollItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Bouncing_Shoot":
                    return new BouncingShoot(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Shooting_Drones":
                    return new ShootingDronesItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Flame_Thrower":
                    return new FlameThrowerItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Slow_Shot":
                    return new SlowZoneItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Berserk":
                    return new BerserkItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Trail":
                    return new TrailItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Equipment_Bomb":
                    return new BombItem(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Works like UnlockItem, with the Upgrades/ prefix for UnlockedItem.
        /// </summary>
        public void UnlockUpgrade(string upgradeName, bool bought)
        {
            GenericUpgrade g = GetUpgradeByName(upgradeName);
            if (g != null)
            {
                AvailableUpgradesList.Add(g);
                AvailableUpgradesList[AvailableUpgradesList.Count - 1].Initialize();

                if (!bought)
                    UnlockedItem = "Upgrades/" + upgradeName;
            }
            // Unlike in UnlockItem, these achievement checks run in every mode, including arcade.
            if (AvailableItemsList.Count >= 10 && AvailableUpgradesList.Count >= 10)
                SP_Game.UnlockAchievement("ACH_STUFFED");

            if (AvailableItemsList.Count + AvailableUpgradesList.Count >= 40)
                SP_Game.UnlockAchievement("ACH_COLLECT_THEM_ALL");
        }

        /// <summary>
        /// Same exact-name mapping as GetItemByName, returning a new upgrade, or null for any other
        /// name.
        /// </summary>
        public GenericUpgrade GetUpgradeByName(string name)
        {
            switch (name)
            {
                //Items Upgrade

                case "Upgrade_Armor":
                    return new ArmorUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Optimizer":
                    return new OptimizerUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_FreeItem":
                    return new FreeItemUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_EnergySaving":
                    return new EnergySavingUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Turret":
                    return new TurretUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Heat":
                    return new HeatingUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Cooldown":
                    return new CooldownUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_XP":
                    return new XPGrabberUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                    
                // Weapons Upgrade

                case "Upgrade_Shoot_Speed":
                    return new RapidShootUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Big_Shoot" :
                    return new BigShootUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Speed" :
                    return new SpeedUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Drones" :
                    return new DronesUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Mirror" :
                    return new MirrorShieldUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Kamikaze" :
                    return new KamikazeUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Multishot" :
                    return new MultishotUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_FlameThrower":
                    return new FlameThrowerUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Money":
                    return new MoneyUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Disk":
                    return new DiskUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_CircleAttack":
                    return new CircleAttackUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_Immune":
                    return new ImmuneUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);
                case "Upgrade_BarrelRoll":
                    return new BarrelRollUpgrade(FlatRedBall.FlatRedBallServices.GlobalContentManager);

                default :
                    return null;
            }
        }

        public void UnlockSupply(string supply_name, bool bought = false)
        {
            // Records whether the supply had an effect. Only then, and only for supplies that were
            // not bought, is UnlockedItem set; unknown names change nothing.
            bool dispDatas = false;
            switch (supply_name)
            {
                case "Supply_Key":
                    NbKeys++;
                    dispDatas = true;
                    break;
                case "Supply_Map":
                    // The map and scan flags are static on MazeScreen, not fields of this object,
                    // so Reset does not clear them.
                    MazeScreen.MapBought = true;
                    dispDatas = true;
                    break;
                case "Supply_Scan":
                    MazeScreen.ScanBought = true;
                    dispDatas = true;
                    break;
                case "Supply_LifeSlot":
                    {
                        // A life slot has no effect on Stage7Screen, and UnlockedItem is then left
                        // unchanged too.
                        if (GlobalDatas.Instance.CurrentStage != "Stage7Screen")
                        {
                            MaxLives += 1;
                            NbLives = MaxLives;
                            dispDatas = true;
                        }
                        break;
                    }
                case "Supply_LifePart":
                    {
                        NbRepairKits += 1;
                        // Example: with 3 parts and MaxLives 4, a fourth part sets UNLOCK_LIFE,
                        // raises MaxLives to 5, refills NbLives to 5 and sets NbRepairKits back to
                        // 0.
                        if (NbRepairKits >= 4)
                        {
                            MazeScreen.UNLOCK_LIFE = true;
                            MaxLives += 1;
                            NbLives = MaxLives;
                            NbRepairKits = 0;
                        }
                        dispDatas = true;
                        break;
                    }
                default:
                    break;
            }
            if (!bought)
            {
                if (dispDatas)
                    UnlockedItem = "Supplies/" + supply_name;
            }
        }

        public bool IsWeaponUnlocked(string name)
        {
            // Linear search comparing each item's Icon with name through Equals; an empty list
            // gives false.
            for (int i = 0; i < AvailableItemsList.Count; ++i)
            {
                if (AvailableItemsList[i].Icon.Equals(name))
                    return true;
            }
            return false;
        }

        public bool IsUpgradeUnlocked(string name)
        {
            // Same search over the unlocked upgrades.
            for (int i = 0; i < AvailableUpgradesList.Count; ++i)
            {
                if (AvailableUpgradesList[i].Icon.Equals(name))
                    return true;
            }
            return false;
        }

        public void EncounterEnemy(string enemy)
        {
            // Skips names already stored and any name containing Event_, SI_ or PowerUp.
            if (!EncounteredEnemies.Contains(enemy) && !enemy.Contains("Event_") 
                && !enemy.Contains("SI_") && !enemy.Contains("PowerUp"))
            {
                EncounteredEnemies.Add(enemy);
            }
        }

        public void FinishRoom(char rank)
        {
            // Rooms finished in NoobRoom mode are not counted or recorded.
            if (GlobalDatas.GetCurrentGameMode() == GameMode.NoobRoom)
                return;

            NbRoomCompleted++;
            // From the 42nd room on, every finished room calls UnlockAchievement again.
            if (NbRoomCompleted >= 42)
                SP_Game.UnlockAchievement("ACH_42");

            RoomScore score = new RoomScore();
            // The score is placed at the current unlock cell, so UnlockCellX and UnlockCellY must
            // already point at this room when FinishRoom is called.
            score.X = UnlockCellX;
            score.Y = UnlockCellY;
            score.Rank = rank;
            RoomScores.Add(score);
        }
    }
}
