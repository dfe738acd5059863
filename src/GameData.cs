/*
 * Scene-wide container for designer data, reached through the static instance set in Awake. Nested
 * serializable classes wrap weapon, equipment and level objects with computed stats, while
 * per-item progress such as ownership, upgrade level, bullet count and best score is not held here
 * but read and written through SaveData on each property access, keyed by weapon Id, equipment
 * Name or level number. Shop holds two gold pack lists and RewardsChests a list of bonuses with a
 * percentage and quantity.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so any reader running before this object's Awake sees null.
    /// </summary>
    public static GameData instance;

    public Level_Data level_data;
    public Weapons_Menu weapons_menu;
    public Shop shop;
    public RewardsChests rewards_chests;

    private void Awake()
    {
        instance = this;
    }

    public enum BonusType
    {
        Gold
    }

    #region  Weapons_Menu

    [System.Serializable]
    public class Weapons_Menu
    {
        [System.Serializable]
        public class Weapons
        {
            public Object_Weapons Object_weapon;

            public float damage
            {
                get
                {
                    // Damage grows linearly with the upgrade level: base 10 at CurrentUpgrade 2
                    // gives 10 × 3 = 30.
                    return Object_weapon.Damage * (CurrentUpgrade + 1);
                }
            }

            public int maxMagazin
            {
                get
                {
                    return Object_weapon.MaxMagazin;
                }
            }

            public float reloadTime
            {
                get
                {
                    return Object_weapon.ReloadTime;
                }
            }

            public float UpDamage
            {
                get
                {
                    // The expression reduces to the base Damage, since (u+1)·D − u·D = D; for D 10
                    // and u 3 it is 40 − 30 = 10.
                    return (Object_weapon.Damage * (CurrentUpgrade + 1)) - (Object_weapon.Damage * CurrentUpgrade);
                }
            }

            public float MaxDamage
            {
                get
                {
                    // A fixed cap of 100 times the base damage, independent of the upgrade level.
                    return Object_weapon.Damage * 100;
                }
            }

            public int UpgradeCost
            {
                get
                {
                    // Indexes Upgrade by the next level, so the cost is that of going from
                    // CurrentUpgrade to CurrentUpgrade + 1; at level 0 it reads Upgrade[1].
                    return Object_weapon.Upgrade[(CurrentUpgrade + 1)].UpgradeCost;
                }
            }

            public bool IsOwned
            {
                get
                {
                    // Not cached: each read and write goes straight to SaveData under the weapon
                    // Id.
                    return SaveData.GetIsOwnedWeapons(Object_weapon.Id);
                }

                set
                {
                    SaveData.SetIsOwnedWeapons(Object_weapon.Id, value);
                }
            }

            public int CurrentUpgrade
            {
                get
                {
                    return SaveData.GetCurrentUpgradeWeapons(Object_weapon.Id);
                }

                set
                {
                    SaveData.SetCurrentUpgradeWeapons(Object_weapon.Id, value);
                }
            }

            public int CurrentBullet
            {
                get
                {
                    return SaveData.GetCurrentBulletWeapons(Object_weapon.Id);
                }

                set
                {
                    SaveData.SetCurrentBulletWeapons(Object_weapon.Id, value);
                }
            }

            /// <summary>
            /// A plain field, unlike CurrentBullet, so this count is not persisted through
            /// SaveData.
            /// </summary>
            public int CurrenBulletInGame;
        }

        [System.Serializable]
        public class Equipments
        {
            public Object_Equipment Object_Equipment;

            public float time
            {
                get
                {
                    // Duration grows linearly: value 5 at CurrentUpgrade 1 gives 5 × 2 = 10.
                    return Object_Equipment.value * (CurrentUpgrade + 1);
                }
            }

            public float MaxTime
            {
                get
                {
                    // Cap of ten times the base value, independent of the upgrade level.
                    return Object_Equipment.value * 10;
                }
            }

            public float UpgradeTime
            {
                get
                {
                    // Reduces to the base value, the fixed amount each upgrade adds.
                    return (Object_Equipment.value * (CurrentUpgrade + 1)) - (Object_Equipment.value * CurrentUpgrade);
                }
            }

            public int UpgradeCost
            {
                get
                {
                    // Cost grows linearly with the level: UpgradeCost 100 and ratio 50 at level 2
                    // give 100 + 50 × 2 = 200.
                    return Object_Equipment.UpgradeCost + (Object_Equipment.UpgradeCostRatio * (CurrentUpgrade));
                }
            }

            public bool IsOwned
            {
                get
                {
                    // Equipment is keyed in SaveData by Name rather than an Id, so two items with
                    // the same Name share ownership, upgrade and bullet state.
                    return SaveData.GetIsOwnedEquipments(Object_Equipment.Name);
                }

                set
                {
                    SaveData.SetIsOwnedEquipments(Object_Equipment.Name, value);
                }
            }

            public int CurrentUpgrade
            {
                get
                {
                    return SaveData.GetCurrentUpgradeEquipments(Object_Equipment.Name);
                }

                set
                {
                    SaveData.SetCurrentUpgradeEquipments(Object_Equipment.Name, value);
                }
            }

            public int CurrentBullet
            {
                get
                {
                    return SaveData.GetCurrentBulletEquipments(Object_Equipment.Name);
                }

                set
                {
                    SaveData.SetCurrentBulletEquipments(Object_Equipment.Name, value);
                }
            }
        }

        public List<Weapons> weapon;
        public List<Equipments> equipment;
    }

    #endregion

    #region Task_Menu

    [System.Serializable]
    public class Task_Menu
    {

        [System.Serializable]
        public class Task
        {
            public int _countTask;
            public int _countRewardGold;
        }

        public enum RewardType
        {
            Gold
        }

        public List<Task> taskGold;
        public List<Task> taskKill;
        public List<Task> taskHeadShot;
        public List<Task> taskCombo;
        public List<Task> taskSheild;
    }

    #endregion

    #region Level_Data

    [System.Serializable]
    public class Level_Data
    {
        [System.Serializable]
        public class Level
        {
            public string tagLevel;

            public Object_Level ObjectLevel;

            public int BestScore
            {
                get
                {
                    // Keyed by the level number from ObjectLevel, so entries with the same number
                    // share one best score.
                    return SaveData.BestScore(ObjectLevel.LevelNumber);
                }

                set
                {
                    SaveData.SetBestScore(ObjectLevel.LevelNumber, value);
                }
            }
        }

        public List<Level> Levels;
    }

    #endregion

    #region Shop

    [System.Serializable]
    public class Shop
    {
        [System.Serializable]
        public class Gold
        {
            public string Name;
            public int value;
            public int fee;
            public Sprite icon;
            public bool isScount;
            public int Scoount;
            /// <summary>
            /// Each pack carries one SKU per store; Ctrl_Shop copies the one that matches the
            /// publish mode.
            /// </summary>
            public string sku_Irancell;
            public string sku_Google;
        }

        /// <summary>
        /// Ctrl_Shop shows PacksGoldIran in MTN mode and PacksGoldInternational in Google_Store and
        /// Keniya modes.
        /// </summary>
        public List<Gold> PacksGoldIran;
        public List<Gold> PacksGoldInternational;

    }

    #endregion

    #region RewardsChests

    [System.Serializable]
    public class RewardsChests
    {
        [System.Serializable]
        public class BonusData
        {
            public float percentage;
            public BonusType bonusType;
            public int quantity;
        }
        public List<BonusData> ListOfAllBonus;
    }
    #endregion
}
