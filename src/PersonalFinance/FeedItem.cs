/*
 * Holds the fields of one RSS item, as filled in by RSSClient, and adds a static parser for RSS
 * date strings. Descriptions lose their newlines when stored and are trimmed when read, and
 * display text and a DateTime are derived from the raw publish date. FromString works apart from
 * any item. It strips parenthesized comments and extra whitespace, splits off an optional weekday,
 * parses the date and time, checks the weekday against them, then shifts the time by the trailing
 * zone token, wrapping failures inside that work in a FormatException that quotes the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PersonalFinance
{
    public class FeedItem
    {
        //Single item of feed
        public FeedItem()
        {
            // Created empty here so callers can add categories without a null check; RSSClient
            // adds to it directly.
            Categories = new List<string>();
        }

        public string Title { get; set; }

        private string description;
        /// <summary>
        /// Newlines become spaces when stored and surrounding whitespace is removed when read, so a
        /// stored "\n Rates rise \n" reads back as "Rates rise"; an unset description reads as an
        /// empty string.
        /// </summary>
        public string Description
        {
            get
            {
                if (description == null)
                    return (string.Empty);
                return (description.Trim());
            }
            set
            {
                //Replacing here for faster performance
                description = value.Replace('\n',' ');
            }
        }


        /// <summary>
        /// Kept as the raw string from the feed; both PublishDateText and LocalDateTime derive from
        /// it.
        /// </summary>
        public string PublishDate { get; set; }

        public List<string> Categories { get; set; }

        public string Link { get; set; }

        /// <summary>
        /// No space follows the colon, so a date of "Mon, 06 Sep 2010" shows as "Published:Mon, 06
        /// Sep 2010".
        /// </summary>
        public string PublishDateText
        {
            get
            {
                return "Published:" + PublishDate;
            }
        }

        /// <summary>
        /// Uses the general DateTime.Parse rather than FromString below, and any parse failure,
        /// including an unset PublishDate, yields the current time instead of an exception.
        /// </summary>
        public DateTime LocalDateTime
        {
            get
            {
                try
                {
                    return DateTime.Parse(PublishDate);
                }
                catch (Exception)
                {                    
                }
                return DateTime.Now;
            }
        }
        
        /// <summary>
        /// A null adate fails in the first Regex.Replace, before the try block, so it surfaces as
        /// the regex's own exception rather than the wrapped FormatException.
        /// </summary>
        public static DateTime FromString(string adate)
        {
            //it parse most of valid dates out from RSS feeds

            string sdate;
            DateTime dDate = DateTime.Now;

            //remove comments in rss date: Fri Sep 03 14:54:00 EDT 2010 (EDT)
            //this rss feed has comments in the date() and it doesnt parse 
            // a simple Fri Sep 03 14:54:00 EDT 2010
            sdate = Regex.Replace(adate, @"(\([^(].*\))", "");
            // Every whitespace run becomes one space and the next two lines trim both ends, so
            // later the last space marks the start of the zone token.
            sdate = Regex.Replace(sdate, @"\s+", " ");
            sdate = Regex.Replace(sdate, @"^\s+", "");
            sdate = Regex.Replace(sdate, @"\s+$", "");

            string day;
            string[] a;
            // Exactly one comma means a leading weekday: "Fri, 03 Sep 2010 14:54:00 EDT" gives day
            // "Fri" and sdate " 03 Sep 2010 14:54:00 EDT", keeping its leading space. With no
            // comma, or more than one, the whole string is kept and no weekday check is made.
            a = sdate.Split(',');
            if (a.Length == 2)
            {
                day = a[0];
                sdate = a[1];
            }
            else
            {
                day = "";
            }

            try
            {

                //http://www.faqs.org/rfcs/rfc822.html
                /*
                    5.1.  SYNTAX

                            date-time   = [ day "," ] date time        ; dd mm yy
                                                                     ;  hh:mm:ss zzz

                            day         =  "Mon"  / "Tue" /  "Wed"  / "Thu"
                                        /  "Fri"  / "Sat" /  "Sun"

                            date        =  1*2DIGIT month 2DIGIT        ; day month year
                                                                     ;  e.g. 20 Jun 82

                            month       =  "Jan"  /  "Feb" /  "Mar"  /  "Apr"
                                        /  "May"  /  "Jun" /  "Jul"  /  "Aug"
                                        /  "Sep"  /  "Oct" /  "Nov"  /  "Dec"

                            time        =  hour zone                    ; ANSI and Military

                            hour        =  2DIGIT ":" 2DIGIT [":" 2DIGIT]
                                                                     ; 00:00:00 - 23:59:59

                            zone        =  "UT"  / "GMT"                ; Universal Time
                                                                     ; North American : UT
                                        /  "EST" / "EDT"                ;  Eastern:  - 5/ 
                                                                     - 4
                                        /  "CST" / "CDT"                ;  Central:  - 6/ 
                                                                     - 5
                                        /  "MST" / "MDT"                ;  Mountain: - 7/ 
                                                                     - 6
                                        /  "PST" / "PDT"                ;  Pacific:  - 8/ 
                                                                     - 7
                                        /  1ALPHA                         ; Military: Z = UT;
                                                                     ;  A:-1; (J not used)
                                                                     ;  M:-12; N:+1; Y:+12
                                        / ( ("+" / "-") 4DIGIT )        ; Local differential
                                                                     ;  hours+min. (HHMM)
                */
                //find the end of date. The rest can be timezone related stuff
                int dateEndLocation = sdate.LastIndexOf(" ");
                // No space at all, or one only at the very start, leaves no separate zone token,
                // so the input is rejected; the leading space left by the comma split is why the
                // test is below 1.
                if (dateEndLocation < 1)
                    throw new FormatException("probably not a date");


                // For the example above, datestring is " 03 Sep 2010 14:54:00" and timezonestring
                // is "EDT".
                string datestring = sdate.Substring(0, dateEndLocation);
                string  timezonestring = sdate.Substring(dateEndLocation+1);

                //throws exception if not a date
                dDate = Convert.ToDateTime(datestring);

                //Validate day of week
                if (day != string.Empty)
                {
                    // The weekday is compared case-sensitively with its three-letter English
                    // abbreviation; for 03 Sep 2010, a Friday, "Fri" passes while "fri" or "Sat"
                    // throws.
                    if ((dDate.DayOfWeek == DayOfWeek.Friday && day != "Fri") ||
                        (dDate.DayOfWeek == DayOfWeek.Monday && day != "Mon") ||
                        (dDate.DayOfWeek == DayOfWeek.Saturday && day != "Sat") ||
                        (dDate.DayOfWeek == DayOfWeek.Sunday && day != "Sun") ||
                        (dDate.DayOfWeek == DayOfWeek.Thursday && day != "Thu") ||
                        (dDate.DayOfWeek == DayOfWeek.Tuesday && day != "Tue") ||
                        (dDate.DayOfWeek == DayOfWeek.Wednesday && day != "Wed"))
                    {
                        throw new FormatException("invalid week of day");
                    }
                }

                // A sign followed by four digits is taken as a numeric offset; the pattern is not
                // anchored, so the sign test below decides whether the token really starts with
                // one.
                if (Regex.IsMatch(timezonestring, @"[+-][0-9][0-9][0-9][0-9]"))
                {
                    int adj = 0;
                    string hour;
                    string minutes;
                    // Hours come from the two digits after the sign, minutes from the next two.
                    hour = timezonestring.Substring(1, 2);
                    minutes = timezonestring.Substring(3, 2);
                    if (timezonestring.Substring(0, 1) == "+")
                    {
                        adj = -1;
                    }
                    else if (timezonestring.Substring(0, 1) == "-")
                    {
                        adj = 1;
                    }
                    else
                    {
                        throw new FormatException("incorrect time zone");
                    }
                    // Hours and minutes share one sign and, as with the named zones, move the time
                    // to UTC: "+0530" subtracts 5 h 30 min, and "-0130" adds 1 h 30 min.
                    dDate = dDate.AddHours(adj * Convert.ToInt32(hour));
                    dDate = dDate.AddMinutes(adj * Convert.ToInt32(minutes));
                }
                else
                {
                    // Named zones match exactly and case-sensitively; Z, UT and GMT leave the time
                    // unchanged, and anything unlisted, such as "J" or "BST", is rejected.
                    switch (timezonestring)
                    {
                        case "Z":
                        case "UT":
                        case "GMT":
                            break;
                        // Each military letter shifts by a whole number of hours: A through M add
                        // 1 to 12, with J skipped, and N through Y subtract 1 to 12.
                        case "A":
                            dDate = dDate.AddHours(1); break;
                        case "B":
                            dDate = dDate.AddHours(2); break;
                        case "C":
                            dDate = dDate.AddHours(3); break;
                        case "D":
                            dDate = dDate.AddHours(4); break;
                        case "E":
                            dDate = dDate.AddHours(5); break;
                        case "F":
                            dDate = dDate.AddHours(6); break;
                        case "G":
                            dDate = dDate.AddHours(7); break;
                        case "H":
                            dDate = dDate.AddHours(8); break;
                        case "I":
                            dDate = dDate.AddHours(9); break;
                        case "K":
                            dDate = dDate.AddHours(10); break;
                        case "L":
                            dDate = dDate.AddHours(11); break;
                        case "M":
                            dDate = dDate.AddHours(12); break;
                        case "N":
                            dDate = dDate.AddHours(-1); break;
                        case "O":
                            dDate = dDate.AddHours(-2); break;
                        case "P":
                            dDate = dDate.AddHours(-3); break;
                        case "Q":
                            dDate = dDate.AddHours(-4); break;
                        case "R":
                            dDate = dDate.AddHours(-5); break;
                        case "S":
                            dDate = dDate.AddHours(-6); break;
                        case "T":
                            dDate = dDate.AddHours(-7); break;
                        case "U":
                            dDate = dDate.AddHours(-8); break;
                        case "V":
                            dDate = dDate.AddHours(-9); break;
                        case "W":
                            dDate = dDate.AddHours(-10); break;
                        case "X":
                            dDate = dDate.AddHours(-11); break;
                        case "Y":
                            dDate = dDate.AddHours(-12); break;
                        // North American zones add their hours back, so "14:54:00 EDT" becomes
                        // 18:54:00 and the same clock time in PST becomes 22:54:00.
                        case "EST":
                            dDate = dDate.AddHours(5); break;
                        case "EDT":
                            dDate = dDate.AddHours(4); break;
                        case "CST":
                            dDate = dDate.AddHours(6); break;
                        case "CDT":
                            dDate = dDate.AddHours(5); break;
                        case "MST":
                            dDate = dDate.AddHours(7); break;
                        case "MDT":
                            dDate = dDate.AddHours(6); break;
                        case "PST":
                            dDate = dDate.AddHours(8); break;
                        case "PDT":
                            dDate = dDate.AddHours(7); break;
                        default:
                            throw new FormatException("invalid time zone");
                    }
                }
            }
            catch (Exception ex)
            {
                // The message carries the inner reason and the original input, e.g. "Invalid
                // date:invalid time zone:Fri, 03 Sep 2010 14:54:00 BST".
                throw new FormatException(string.Format("Invalid date:{0}:{1}", ex.Message, adate));
            }
            return dDate;
        }
    }
}
