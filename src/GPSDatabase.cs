/*
 * Holds one set of GPS readings: position, altitude, two accuracy values and a timestamp. Each
 * property reads and writes its backing field with no checks or conversion, so any value is stored
 * as given.
 */
using UnityEngine;

public class GPSDatabase{
	private float gpsLatitude;
	public float GpsLatitude {
		get {
			return gpsLatitude;
		}
		set {
			gpsLatitude = value;
		}
	}

	private float gpsLongitude;
	public float GpsLongitude {
		get {
			return gpsLongitude;
		}
		set {
			gpsLongitude = value;
		}
	}

	private float gpsAltitude;
	public float GpsAltitude {
		get {
			return gpsAltitude;
		}
		set {
			gpsAltitude = value;
		}
	}

	private float gpsHorizontalAccuracy;
	public float GpsHorizontalAccuracy {
		get {
			return gpsHorizontalAccuracy;
		}
		set {
			gpsHorizontalAccuracy = value;
		}
	}

	private float gpsVerticalAccuracy0;
	public float GpsVerticalAccuracy0 {
		get {
			return gpsVerticalAccuracy0;
		}
		set {
			gpsVerticalAccuracy0 = value;
		}
	}

	private double gpsTimestamp;
	public double GpsTimestamp {
		get {
			return gpsTimestamp;
		}
		set {
			gpsTimestamp = value;
		}
	}
}
