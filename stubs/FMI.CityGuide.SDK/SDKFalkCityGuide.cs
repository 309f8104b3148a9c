// Stand-in for the Falk City Guide SDK (FMI.CityGuide.SDK), a navigation program for
// Windows Mobile that no registry serves. It runs no City Guide: it reads the area
// packages, text files *.txt in the folder named by FALK_CITYGUIDE_DATA, one station
// a line as id;name;longitude;latitude, and hands their stations back.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using FMI.CityGuide.SDK.Types;
namespace FMI.CityGuide.SDK
{
	public class SDKFlag
	{
		public const int FCG_SplashScreenNo = 0;
		public const int FCG_SplashScreenYes = 1;
	}

	public class SDKPackage
	{
		public const int iPACKAGE_NOTINIT = 14680065;
		public const int iPACKAGE_MAPS_NONE = 14680066;
		public const int iLangNotSupported = 14680067;
		public const int iPACKAGE_OUTOFMEMORY = 14680068;
	}

	public class SDKFalkCityGuide
	{
		private ArrayList stations = new ArrayList();

		public int InitData(int flag)
		{
			string dir = Environment.GetEnvironmentVariable("FALK_CITYGUIDE_DATA");
			if (dir == null || !Directory.Exists(dir)) {
				return SDKPackage.iPACKAGE_NOTINIT;
			}
			string[] packages = Directory.GetFiles(dir, "*.txt");
			if (packages.Length == 0) {
				return SDKPackage.iPACKAGE_MAPS_NONE;
			}
			foreach (string package in packages) {
				foreach (string line in File.ReadAllLines(package)) {
					if (line.Trim().Length == 0) {
						continue;
					}
					string[] fields = line.Split(';');
					stations.Add(new SDKFalkCityGuidePoi(int.Parse(fields[0]), fields[1],
						double.Parse(fields[2], CultureInfo.InvariantCulture),
						double.Parse(fields[3], CultureInfo.InvariantCulture)));
				}
			}
			return 0;
		}

		public int SetGUILocale(int lcid)
		{
			return (lcid == 1031 || lcid == 1033) ? 0 : SDKPackage.iLangNotSupported;
		}

		public int Run(int flag, ref int count, ref IEnumerator stations)
		{
			count = this.stations.Count;
			stations = this.stations.GetEnumerator();
			return 0;
		}

		public void UnloadData()
		{
			stations.Clear();
		}
	}
}
