/*
 * Event codes with explicit numeric values, so declaration order does not matter.
 */
using Spitfire;
using System.Xml.Serialization;
using UnityEngine;

namespace Spitfire
{
	public enum Event {
		AppStart = 4000,
		ABTestGroup = 4010,
		GuiShown = 4001,
		GuiInteraction = 4002,
		GuiLeft = 4003
	}
}
