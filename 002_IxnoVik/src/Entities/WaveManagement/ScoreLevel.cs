using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities.ItemManagement.Upgrades;

namespace IxnoVik.Entities.WaveManagement
{
    /// <summary>
    /// One score tier of a room (Level1..Level5 of the room waves). Reaching ScoreValue earns the
    /// tier's rewards, paid by Unlock. Rewards left at their defaults (0 or "") are not given.
    /// </summary>
    public class ScoreLevel : PositionedObject, IDestroyable
    {
        protected Layer LayerProvidedByContainer = null;

        public static string ContentManagerName { get; set; }

        /// <summary>
        /// Score needed to reach the tier.
        /// </summary>
        public int ScoreValue;
        /// <summary>
        /// Money earned, before the money upgrade.
        /// </summary>
        public int MoneyReward;
        /// <summary>
        /// Lives earned.
        /// </summary>
        public int LifeReward;
        /// <summary>
        /// Potions earned; shown with the rewards.
        /// </summary>
        public int PotionReward;
        /// <summary>
        /// Name of the item unlocked, or "".
        /// </summary>
        public string UnlockedItem = "";
        /// <summary>
        /// Name of the upgrade unlocked, or "".
        /// </summary>
        public string UnlockedUpgrade = "";

        public ScoreLevel(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public ScoreLevel(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;
            if (addToManagers)
            {
                AddToManagers(null);
            }
        }

        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);
        }

        public virtual void Activity()
        {
        }

        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
        }

        public virtual void ConvertToManuallyUpdated()
        {
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// Gives the tier's lives, item, upgrade and money to the current player and returns the money
        /// earned, multiplied by MoneyUpgrade.MoneyMultiplicator when the money upgrade is on (the amount the reward
        /// screens show).
        /// </summary>
        public int Unlock()
        {
            PlayerDatas datas = GlobalDatas.Instance.CurrentDatas;
            if (LifeReward > 0)
            {
                datas.NbLives += LifeReward;
            }
            if (UnlockedItem != "")
            {
                datas.UnlockItem(UnlockedItem, false);
            }
            if (UnlockedUpgrade != "")
            {
                datas.UnlockUpgrade(UnlockedUpgrade, false);
            }
            int money = (int)(MoneyReward * (MoneyUpgrade.MONEY_UPGRADE_ON ? MoneyUpgrade.MoneyMultiplicator : 1));
            datas.Money += money;
            return money;
        }
    }
}
