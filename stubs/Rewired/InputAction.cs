// Stand-in for Rewired's InputAction and AxisRange (input library not available here): the game's fixed action table.
namespace Rewired
{
	public enum AxisRange { Full, Positive, Negative }

	public class InputAction
	{
		public int id { get; private set; }
		/// <summary>
		/// Internal fields here; Rewired exposes these names as public properties.
		/// </summary>
		internal string descriptiveName;
		internal string positiveDescriptiveName;
		internal string negativeDescriptiveName;
		internal bool isAxis;

		internal InputAction(int id, string descriptiveName, string positiveName = null, string negativeName = null)
		{
			this.id = id;
			this.descriptiveName = descriptiveName;
			positiveDescriptiveName = positiveName;
			negativeDescriptiveName = negativeName;
			isAxis = positiveName != null;
		}

		// The ids that Global.GAMEPLAY_AXIS, ACTION_ID and MENU_AXIS name.
		internal static readonly InputAction[] all = new InputAction[] {
			new InputAction(0, "Vertical", "Move Up", "Move Down"),
			new InputAction(1, "Horizontal", "Move Right", "Move Left"),
			new InputAction(2, "Jetpack"),
			new InputAction(3, "Fire 1"),
			new InputAction(4, "Fire 2"),
			new InputAction(5, "Action"),
			new InputAction(6, "Map"),
			new InputAction(7, "Pause"),
			new InputAction(8, "Menu Horizontal", "Menu Right", "Menu Left"),
			new InputAction(9, "Menu Vertical", "Menu Up", "Menu Down"),
			new InputAction(10, "Accept"),
			new InputAction(11, "Cancel"),
			new InputAction(12, "Jump"),
		};

		internal static InputAction Get(int id)
		{
			return id >= 0 && id < all.Length ? all[id] : null;
		}
	}
}
