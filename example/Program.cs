using System;
using EVDANO.Common;
using EVDANO.Common.Crypto;

// Prints the age of each birth date given on the command line, and the MD5 of its text.
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: Example.exe <birth date> [<birth date> ...], for instance 2024-03-01");
            return 1;
        }
        foreach (string arg in args)
        {
            DateTime born;
            if (!DateTime.TryParse(arg, out born))
            {
                Console.WriteLine("{0}: not a date", arg);
                continue;
            }
            AgeEntry age = AgeEntry.Parse(born);
            Console.WriteLine("{0}: age {1}, md5 {2}", arg, age.ToShortString() ?? "none (not born, or born this hour)", MD5Helper.Md5(arg));
        }
        return 0;
    }
}
