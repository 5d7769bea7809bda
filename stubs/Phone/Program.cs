// Stand-in for the phone: reads a user's commands, one a line, and prints the screen after each.
using System;

namespace Phone
{
    public static class Program
    {
        public static int Main()
        {
            Handset phone;
            try
            {
                phone = new Handset(typeof(PersonalFinance.App).Assembly);
            }
            catch (Exception exception)
            {
                Console.WriteLine("The app crashed: " + exception);
                return 1;
            }
            Console.Write(phone.Screen());
            string line;
            while (!phone.Closed && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                string rest = words.Length > 1 ? words[1] : string.Empty;
                string[] restWords = rest.Split(new[] { ' ' }, 2);
                try
                {
                    switch (words[0])
                    {
                        case "tap": phone.Tap(rest); break;
                        case "pick": phone.Pick(int.Parse(rest)); break;
                        case "hold": phone.Hold(int.Parse(restWords[0]), restWords.Length > 1 ? restWords[1] : string.Empty); break;
                        case "type": phone.Type(restWords[0], restWords.Length > 1 ? restWords[1] : string.Empty); break;
                        case "back": phone.Back(); break;
                        case "wait": phone.Wait(); break;
                        case "leave": phone.Leave(); break;
                        case "return": phone.Return(); break;
                        case "quit": phone.Quit(); break;
                        case "": continue;
                        default:
                            Console.WriteLine("Commands: tap TEXT, pick N, hold N TEXT, type NAME TEXT, back, wait, leave, return, quit");
                            continue;
                    }
                }
                catch (Exception exception) when (exception is NotOnScreenException || exception is FormatException)
                {
                    Console.WriteLine(exception.Message);
                    continue;
                }
                catch (Exception exception)
                {
                    Console.WriteLine("The app crashed: " + exception);
                    return 1;
                }
                Console.Write(phone.Screen());
            }
            return 0;
        }
    }
}
