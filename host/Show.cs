// What the host prints for "show": what a player would see of the scene.
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	static class Show
	{
		static string F(float f) { return f.ToString("0.0", CultureInfo.InvariantCulture); }

		public static string Screen()
		{
			var s = new StringBuilder();
			s.AppendLine("scene " + Engine.ActiveScene + ", time " + F(Time.time) + " s");
			var platform = Object.FindObjectOfType<PlatformCheck>();
			if (platform != null) s.AppendLine("platform " + platform.CurrentPlatform);
			foreach (var canvas in Engine.Live().Where(g => g.name == "Canvas" && g.activeInHierarchy).ToList())
				foreach (Transform panel in canvas.transform)
				{
					if (!panel.gameObject.activeInHierarchy) continue;
					var image = panel.GetComponent<Image>();
					if (image != null && !image.enabled && panel.childCount == 0) continue;
					s.Append("panel " + panel.name);
					if (panel.localScale != Vector3.one) s.Append(", scale " + F(panel.localScale.x));
					foreach (var text in panel.GetComponentsInChildren<Text>().Where(t => t.enabled && t.text.Length > 0))
						s.Append(", \"" + text.text + "\"");
					s.AppendLine();
				}
			return s.ToString();
		}
	}
}
