/*
 * Formats positive integers as English ordinals; zero and negatives come back as plain numbers.
 */
namespace Fenlera {	
	public static class IntegerExtensions {
		public static string ToOrdinalString(this int num) {
			if (num <= 0)
            	{
            	    return num.ToString();
            	}
            
            	// The teens 11 to 13 are checked first, so 112 gives "112th" rather than "112nd".
            	switch (num % 100) {
            	    case 11:
            	    case 12:
            	    case 13:
            	        return num + "th";
            	}
            
            	// Otherwise the last digit decides; for example, 21 gives "21st" and 103 gives
            	// "103rd".
            	switch (num % 10) {
            	    case 1:
            	        return num + "st";
            	    case 2:
            	        return num + "nd";
            	    case 3:
            	        return num + "rd";
            	    default:
            	        return num + "th";
            	}
        	}
	}
}
