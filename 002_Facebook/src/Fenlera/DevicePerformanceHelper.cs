/*
 * Classes the device as high performance when the GPU name it reports starts with any listed
 * prefix. Both the name and the prefixes are lower-cased first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenlera {
	public static class DevicePerformanceHelper {

		private static readonly List<string> highPerformanceGPUList;

		static DevicePerformanceHelper() {
			
			highPerformanceGPUList = new List<string>();
			// These are prefixes, so one entry covers a family; for example, "Adreno 3" matches
			// "Adreno 320" and "Mali-T" matches "Mali-T760".
			highPerformanceGPUList.Add("Adreno 22");
			highPerformanceGPUList.Add("Adreno 3");
			highPerformanceGPUList.Add("Adreno 4");
			
			highPerformanceGPUList.Add("Mali 3");
			highPerformanceGPUList.Add("Mali 4");
			highPerformanceGPUList.Add("Mali-T");

			highPerformanceGPUList.Add("PowerVR SGX 554");
			highPerformanceGPUList.Add("PowerVR SGX 544");			
			highPerformanceGPUList.Add("PowerVR SGX 545");
			highPerformanceGPUList.Add("PowerVR G");

			highPerformanceGPUList.Add("Adreno 5");
			highPerformanceGPUList.Add("Tegra 3");
			highPerformanceGPUList.Add("Tegra 4");
			highPerformanceGPUList.Add("Tegra K1");
			highPerformanceGPUList.Add("Tegra X");
		}

		public static bool IsHighPerformanceDevice() {
			var isHighPerformance = false;
			// Logs the GPU name on every call.
			var current = SystemInfo.graphicsDeviceName.ToLower();
			Debug.Log("GPU: " + current);
			// The loop keeps going after a match, which does not change the result. Empty prefixes
			// are skipped, because every string starts with "".
			foreach(var s in highPerformanceGPUList) {
				if(s.Length > 0 && current.StartsWith(s.ToLower()))
					isHighPerformance = true;
			}

			return isHighPerformance;
	    }
	}
}
