// Stand-in for Rewired's InputAction and AxisRange (input library not available here): the game's fixed action table.
namespace Rewired
{
	public enum AxisRange { Full, Positive, Negative }

	public class InputAction
	{
		public int id { get; private set; }
		internal string name;
		internal string descriptiveName;
		internal string positiveDescriptiveName;
		internal string negativeDescriptiveName;
		internal bool isAxis;

		internal InputAction(int id, string name, string descriptiveName, string positiveName = null, string negativeName = null)
		{
			this.id = id;
			this.name = name;
			this.descriptiveName = descriptiveName;
			positiveDescriptiveName = positiveName;
			negativeDescriptiveName = negativeName;
			isAxis = positiveName != null;
		}

		// The ids that Global.GAMEPLAY_AXIS, ACTION_ID and MENU_AXIS name.
		internal static readonly InputAction[] all = new InputAction[] {
			new InputAction(0, "Vertical", "Vertical", "Move Up", "Move Down"),
			new InputAction(1, "Horizontal", "Horizontal", "Move Right", "Move Left"),
			new InputAction(2, "Jetpack", "Jetpack"),
			new InputAction(3, "Fire1", "Fire 1"),
			new InputAction(4, "Fire2", "Fire 2"),
			new InputAction(5, "Action", "Action"),
			new InputAction(6, "Map", "Map"),
			new InputAction(7, "Pause", "Pause"),
			new InputAction(8, "MenuHorizontal", "Menu Horizontal", "Menu Right", "Menu Left"),
			new InputAction(9, "MenuVertical", "Menu Vertical", "Menu Up", "Menu Down"),
			new InputAction(10, "Accept", "Accept"),
			new InputAction(11, "Cancel", "Cancel"),
			new InputAction(12, "Jump", "Jump"),
		};

		internal static InputAction Get(int id)
		{
			return id >= 0 && id < all.Length ? all[id] : null;
		}
	}
}
