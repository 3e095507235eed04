/*
 * Names shared across the game: play modes, level target item kinds, ad and purchase outcomes,
 * screen slide directions, quality levels and player states.
 */
namespace RALSALIO
{
	public enum ModeType { StoryMode, FreeMode }

	/// <summary>
	/// Each Level's itemType and LevelController.getPoints use these values.
	/// </summary>
	public enum TerrainItemType
	{
		GasCan, GasTank, Truck, Car, Person, Soldier, Hydrant, PowerBox, PowerPole, StreetLight,
		SignBoard, TrashCan, BillBoard, MetalFence, Container, Pipe, Grill, Mushrooms, Tire, WoodPallet,
		CargoPack, Box, GarbageCan, BrickWall, Tree, RoadBarrier, WoodFence, MailBox
	}

	public enum AdType { INTERSTITIAL, MORE_APPS, REWARDED_VIDEO, BANNER }

	public enum AdStatus { LOADED, LOADING_FAILED, DISPLAYED, COMPLETED, CLOSED }

	public enum AdExtraKey { EXTRA_ERROR_STRING, EXTRA_REWARD, EXTRA_REWARDED_CUSTOM_DATA }

	public enum PurchaseStatus { SUCCESSFUL, FAILED }

	public enum PurchaseType { PURCHASE, RESTORE }

	public enum InventoryExtraKey { EXTRA_ERROR_STRING, EXTRA_PURCHASE_ID, EXTRA_PURCHASE_TYPE }

	/// <summary>
	/// SceneController.GetPosition turns each value into an off-screen point, with Right as its
	/// default case.
	/// </summary>
	public enum PositionType { Up, Down, Left, Right }

	public enum Visual_Quality { High, Medium, Low, UltraLow }

	public enum PlayerState
	{
		kPlayerIdle, kPlayerWalking, kPlayerRunning, kPlayerJumpingUp, kPlayerJumpingDown,
		kPlayerAttacking, kPlayerTakingDamage, kPlayerDead
	}
}
