// Stand-in for the Falk City Guide SDK: a station of an area package.
namespace FMI.CityGuide.SDK.Types
{
	public class SDKFalkCityGuidePoi
	{
		private int id;
		private string name;
		private double lon;
		private double lat;

		internal SDKFalkCityGuidePoi(int id, string name, double lon, double lat)
		{
			this.id = id;
			this.name = name;
			this.lon = lon;
			this.lat = lat;
		}

		public string GetName() { return name; }

		// longitude in degrees
		public double GetGeoWGS84_X() { return lon; }

		// latitude in degrees
		public double GetGeoWGS84_Y() { return lat; }

		public int GetID() { return id; }
	}
}
