/*
 * Links an achievement to its persisted progress record in IceCore.SaveManager.AchievementsData
 * and runs its own Tick delegate on each Update call.
 */
using System;
using Trollpants.CloudOnce.Internal;

namespace Ice
{	
	public class IceAchievementData
	{
		public bool Unlocked;
		public int Progress;
	}

	public class IceAchievement
	{
		public IceAchievementData Data;

		public string ID;

		public string Code;

		public string CodeAmazon;

		public Action<IceAchievement> Tick;

		public UnifiedAchievement UnityAchievement;

		/// <summary>
		/// Creates an empty record when the ID is new, then keeps a reference to the stored object,
		/// so later changes to Data are made directly in the saved dictionary.
		/// </summary>
		public void Initialize()
		{
			if (!IceCore.SaveManager.AchievementsData.ContainsKey(ID))
			{
				IceCore.SaveManager.AchievementsData.Add(ID, new IceAchievementData());
			}
			Data = IceCore.SaveManager.AchievementsData[ID];
		}

		public void Update()
		{
			Tick(this);
		}
	}
}
