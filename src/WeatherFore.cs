/*
 * Holds one day's forecast values and maps a numeric weather code or a description text to a small
 * icon index from 0 to 10. Each public getIconID overload checks its own per-instance lookup
 * arrays in a fixed category order and returns the index of the first group that contains the
 * input. The result is only returned: iconID is a plain field that callers set, and nothing in
 * this class assigns it.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WeatherFore {
	public System.DateTime date;
	public int tempMaxC;
	public int tempMaxF;
	public int tempMinC;
	public int tempMinF;
	public int windspeedMiles;
	public int windspeedKmph;
	public string winddirection;
	public string winddir16Point;
	public int winddirDegree;
	public int weatherCode;
	public string weatherIconUrl;
	public string weatherDesc;
	public float precipMM;
	public string day_Short;
	/// <summary>
	/// The index numbering here matches the order of the checks in both getIconID overloads, so a
	/// new category needs a new number here, new arrays and a new loop in both methods.
	/// </summary>
	public int iconID; //0 - sunny; 1 - cloudy; 2 - heavyClouds; 3 - lightRain; 
  	//4 - heavyRain; 5 - lightSnow; 6 - heavySnow; 7 - sleet; 8 - thunder; 9 - frost; 10 - fog
    
    //Description
	string [] sunny = new string[]{"clear/sunny", "clear", "sunny"};
	string [] cloudy = new string[]{"partly cloudy", "partly cloudy " };
	string [] heavyClouds = new string[]{"overcast", "cloudy"};
	string [] fog = new string[]{"mist", "fog"};
	string [] frost = new string[]{"freezing fog", "blizzard", "patchy freezing drizzle nearby", "heavy freezing drizzle", "ice pellets",
        "light freezing rain", "moderate or heavy freezing rain"};
	string [] lightRain = new string[]{"patchy rain nearby", "light drizzle", "patchy light rain", "light rain", "light rain shower"};
	string [] lightSnow = new string[]{"patchy snow nearby", "light snow", "patchy light snow", "light snow showers"};
	string [] heavyRain = new string[]{"moderate rain at times", "moderate rain", "heavy rain at times", "heavy rain",
        "moderate or heavy rain shower", "torrential rain shower"};
	string [] heavySnow = new string[]{"blowing snow", "patchy moderate snow", "moderate snow", "patchy heavy snow", "heavy snow",
        "moderate or heavy snow showers"};
	string [] thunder = new string[]{"moderate or heavy snow in area with thunder", "patchy light snow in area with thunder", 
        "moderate or heavy rain in area with thunder","patchy light rain in area with thunder","thundery outbreaks in nearby"};
	string [] sleet = new string[]{"patchy sleet nearby", "light sleet", "moderate or heavy sleet", "light sleet showers",
        "moderate or heavy sleet showers" };

    //Code
	int [] code_sunny = new int[]{113};
	int [] code_cloudy = new int[]{116};
	int [] code_heavyClouds = new int[]{119,122};
	int [] code_fog = new int[]{143,248};
	int [] code_frost = new int[]{185, 230, 260, 281,284, 311, 314, 350, 374, 377};
	int [] code_lightRain = new int[]{176, 263, 266, 293, 296, 353};
	int [] code_heavyRain = new int[]{299, 302, 305, 308, 356, 359};
	int [] code_lightSnow = new int[]{179, 323, 326, 368};
	int [] code_heavySnow = new int[]{227, 329, 332, 335, 338, 371};
	int [] code_thunder = new int[]{200, 386, 389, 392, 395};
	int [] code_sleet = new int[]{182, 317, 320, 362, 365};

    //Get Icon Id from code
    public int getIconID(int code){
	    for(int a = 0; a < code_sunny.Length; a++){
		    if(code_sunny[a] == code){
			    return 0;
	    	}
	    }
	    for(int a = 0; a < code_cloudy.Length; a++){
		    if(code_cloudy[a] == code){
			    return 1;
		    }
    	}
	    for(int a = 0; a < code_heavyClouds.Length; a++){
		    if(code_heavyClouds[a]==code){
			    return 2;
		    }
    	}
	    for(int a = 0; a < code_lightRain.Length; a++){
		    if(code_lightRain[a]==code){
			    return 3;
		    }
	    }
	    for(int a = 0; a < code_heavyRain.Length; a++){
		    if(code_heavyRain[a]==code){
			    return 4;
		    }
	    }
	    for(int a = 0; a < code_lightSnow.Length; a++){
		    if(code_lightSnow[a]==code){
			    return 5;
		    }
	    }
	    for(int a = 0; a < code_heavySnow.Length; a++){
		    if(code_heavySnow[a]==code){
			    return 6;
		    }
	    }
	    for(int a = 0; a < code_sleet.Length; a++){
		    if(code_sleet[a]==code){
			    return 7;
		    }
	    }
	    for(int a = 0; a < code_thunder.Length; a++){
		    if(code_thunder[a]==code){
			    return 8;
	    	}
    	}
	    for(int a = 0; a < code_frost.Length; a++){
		    if(code_frost[a]==code){
			    return 9;
		    }
	    }	
	    for(int a = 0; a < code_fog.Length; a++){
		    if(code_fog[a]==code){
			    return 10;
		    }
	    }
	    // Unknown codes fall back to 1, the same value as the cloudy group, so callers cannot tell
	    // a real cloudy match from no match.
	    return 1;
    }
    //Get Icon Id from description
    public int getIconID(string desc){
	    for(int a = 0; a < sunny.Length; a++){
		    if(sunny[a].Equals(desc)){
			    return 0;
		    }
	    }
	    for(int a = 0; a < cloudy.Length; a++){
		    if(cloudy[a].Equals(desc)){
			    return 1;
		    }
	    }
	    for(int a = 0; a < heavyClouds.Length; a++){
		    if(heavyClouds[a].Equals(desc)){
			    return 2;
		    }
	    }
	    for(int a = 0; a < lightRain.Length; a++){
		    if(lightRain[a].Equals(desc)){
			    return 3;
		    }
	    }
	    for(int a = 0; a < heavyRain.Length; a++){
		    if(heavyRain[a].Equals(desc)){
			    return 4;
		    }
	    }
	    for(int a = 0; a < lightSnow.Length; a++){
		    if(lightSnow[a].Equals(desc)){
			    return 5;
		    }
	    }
	    for(int a = 0; a < heavySnow.Length; a++){
		    if(heavySnow[a].Equals(desc)){
			    return 6;
		    }
	    }
	    for(int a = 0; a < sleet.Length; a++){
		    if(sleet[a].Equals(desc)){
			    return 7;
		    }
	    }
	    for(int a = 0; a < thunder.Length; a++){
		    if(thunder[a].Equals(desc)){
			    return 8;
		    }
	    }
	    for(int a = 0; a < frost.Length; a++){
		    if(frost[a].Equals(desc)){
			    return 9;
		    }
	    }	
	    for(int a = 0; a < fog.Length; a++){
		    if(fog[a].Equals(desc)){
			    return 10;
		    }
	    }
	    // A missing or differently cased description, such as "Sunny", also ends here as 1.
	    return 1;
    }
}
