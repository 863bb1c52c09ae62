// Stand-in for Rewired's ActionElementMap (input library not available here): one controller element driving one action (or one pole of an axis action).
using UnityEngine;

namespace Rewired
{
	internal enum ElementType { Button, Axis }

	// What a map entry is made of; also what the defaults and the saved file hold.
	internal struct ElementMapData
	{
		public int actionId;
		public ElementType elementType;
		public int elementId;         // keyboard: (int)KeyCode; joystick: element identifier id
		public KeyCode keyCode;       // keyboard only
		public AxisRange axisRange;   // axis elements: the part of the axis used (Full, Positive or Negative half)
		public AxisRange contribution; // the pole of the action it drives (Positive for button actions)

		public static ElementMapData Key(int actionId, KeyCode key, AxisRange contribution = AxisRange.Positive)
		{
			return new ElementMapData { actionId = actionId, elementType = ElementType.Button, elementId = (int)key, keyCode = key, axisRange = AxisRange.Full, contribution = contribution };
		}

		public static ElementMapData Button(int actionId, int elementId, AxisRange contribution = AxisRange.Positive)
		{
			return new ElementMapData { actionId = actionId, elementType = ElementType.Button, elementId = elementId, axisRange = AxisRange.Full, contribution = contribution };
		}

		public static ElementMapData Axis(int actionId, int elementId, AxisRange axisRange, AxisRange contribution)
		{
			return new ElementMapData { actionId = actionId, elementType = ElementType.Axis, elementId = elementId, axisRange = axisRange, contribution = contribution };
		}

		// Same physical element (and overlapping part of an axis)
		public bool SameElement(ElementMapData o)
		{
			if (elementType != o.elementType || elementId != o.elementId)
				return false;
			if (elementType == ElementType.Button)
				return true;
			return axisRange == AxisRange.Full || o.axisRange == AxisRange.Full || axisRange == o.axisRange;
		}
	}

	public class ActionElementMap
	{
		static int nextId = 0;

		internal ElementMapData data;
		internal Controller controller;

		public int id { get; private set; }
		internal int actionId { get { return data.actionId; } }
		public int elementIdentifierId { get { return data.elementId; } }
		public KeyCode keyCode { get { return data.keyCode; } }

		public string elementIdentifierName
		{
			get
			{
				if (controller is Joystick)
				{
					string n = ((Joystick)controller).ElementName(data.elementId);
					if (data.elementType == ElementType.Axis && data.axisRange != AxisRange.Full)
						n += data.axisRange == AxisRange.Positive ? " +" : " -";
					return n;
				}
				return Keyboard.KeyName(data.keyCode);
			}
		}

		public string actionDescriptiveName
		{
			get
			{
				InputAction a = InputAction.Get(data.actionId);
				if (a == null) return "";
				if (a.isAxis && data.contribution == AxisRange.Positive) return a.positiveDescriptiveName;
				if (a.isAxis && data.contribution == AxisRange.Negative) return a.negativeDescriptiveName;
				return a.descriptiveName;
			}
		}

		internal ActionElementMap(Controller controller, ElementMapData data)
		{
			this.controller = controller;
			this.data = data;
			id = nextId++;
		}

		internal static void ResetIds()
		{
			nextId = 0;
		}

		// Shown in the options field of that pole of the action
		public bool ShowInField(AxisRange range)
		{
			return data.contribution == AxisRange.Full || range == AxisRange.Full || data.contribution == range;
		}

		// Signed value this element gives its action now
		internal float Value()
		{
			float part;
			if (data.elementType == ElementType.Button)
			{
				part = controller.ButtonHeld(data) ? 1f : 0f;
			}
			else
			{
				float v = controller.AxisValue(data.elementId);
				if (data.axisRange == AxisRange.Full)
					return data.contribution == AxisRange.Negative ? -v : v;
				part = data.axisRange == AxisRange.Positive ? System.Math.Max(v, 0f) : -System.Math.Min(v, 0f);
			}
			return data.contribution == AxisRange.Negative ? -part : part;
		}
	}
}
