/*
 * Builds one query-string of device, GPU, CPU, memory, OS, DPI and screen-size values from Unity's
 * SystemInfo and Screen. It caches the string in a static field on the first call and logs it that
 * once; later calls return the cached text.
 */
using UnityEngine;

public class KKSystemInfo
{
	private static string m_info = string.Empty;

	public static string GetInfo()
	{
		// The format has literal keys, so the result is never empty. Every value, screen size
		// included, is frozen at the first call.
		if (string.IsNullOrEmpty(m_info))
		{
			m_info = string.Format("deviceModel={0}&deviceName={1}&deviceUI={2}&gpuID={3}&gpuName={4}&gpuVID={5}&gpuVer={6}&gpuMem={7}&gpuPFR={8}&gpuSL={9}&cpuCount={10}&sysMem={11}&OS={12}&dpi={13}&screenSize={14}x{15}",
			                       SystemInfo.deviceModel,
			                       SystemInfo.deviceName,
			                       SystemInfo.deviceUniqueIdentifier,
			                       SystemInfo.graphicsDeviceID,
			                       SystemInfo.graphicsDeviceName,
			                       SystemInfo.graphicsDeviceVendorID,
			                       SystemInfo.graphicsDeviceVersion,
			                       SystemInfo.graphicsMemorySize,
			                       SystemInfo.graphicsPixelFillrate,
			                       SystemInfo.graphicsShaderLevel,
			                       SystemInfo.processorCount,
			                       SystemInfo.systemMemorySize,
			                       SystemInfo.operatingSystem,
			                       Screen.dpi, Screen.width, Screen.height);
			Debug.Log("SystemInfo=" + m_info);
		}
		return m_info;
	}
}
