// Stand-in for Rewired's ControllerMap (input library not available here): a player's element maps for one controller (category and layout "Default").
using System.Collections.Generic;

namespace Rewired
{
	public class ControllerMap
	{
		internal Controller controller;
		internal List<ActionElementMap> elementMaps = new List<ActionElementMap>();

		internal ControllerMap(Controller controller, IEnumerable<ElementMapData> entries)
		{
			this.controller = controller;
			SetEntries(entries);
		}

		internal void SetEntries(IEnumerable<ElementMapData> entries)
		{
			elementMaps.Clear();
			foreach (ElementMapData d in entries)
				elementMaps.Add(new ActionElementMap(controller, d));
		}

		internal List<ElementMapData> Entries()
		{
			List<ElementMapData> ret = new List<ElementMapData>();
			foreach (ActionElementMap aem in elementMaps)
				ret.Add(aem.data);
			return ret;
		}

		public IList<ActionElementMap> ElementMapsWithAction(int actionId)
		{
			List<ActionElementMap> ret = new List<ActionElementMap>();
			foreach (ActionElementMap aem in elementMaps)
				if (aem.actionId == actionId)
					ret.Add(aem);
			return ret;
		}

		public ActionElementMap GetElementMap(int id)
		{
			foreach (ActionElementMap aem in elementMaps)
				if (aem.id == id)
					return aem;
			return null;
		}
	}
}
