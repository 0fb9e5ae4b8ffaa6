/*
 * Pairs a latitude and longitude with a long timestamp, set only by the constructor and exposed
 * through getter-only virtual properties.
 */
namespace com.prirevia.mobile.location
{
public class TimedLocation
{

private double latitude;

private double longitude;

private long timeStamp;





public virtual double Latitude
{
get
{
return latitude;
}

}

public virtual double Longitude
{
get
{
return longitude;
}

}

public virtual long TimeStamp
{
get
{
return timeStamp;
}

}




/// <summary>
/// Stores the arguments as given, without any range checks.
/// </summary>
public TimedLocation(double latitude, double longitude, long timeStamp) 
{
this.latitude = latitude;
this.longitude = longitude;
this.timeStamp = timeStamp;
}
}
}
