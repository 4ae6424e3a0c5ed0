/*
 * Exercises the library end to end. It prints the Facebook and Google sign-in addresses and a web
 * port read from the registry, then signs in the e-mail given as the first argument through the
 * Facebook login dialog and stores it. It then prints what the registry holds. An optional second
 * argument is read as a redirect address, and its code and error fields are printed.
 */
using System;
using Facebook;
using GUICTLIB;

// Calls the library as a host program would: Example.exe EMAIL [ADDRESS]
class Program
{
    static void Main(string[] args)
    {
        var fb = new FB_Auth();
        var google = new Google_Auth();
        Console.WriteLine("Facebook login: " + fb.Login_FB());
        Console.WriteLine("Google login: " + google.Google_Uri());
        Console.WriteLine("Web port: " + google.Get_Web_Port(@"SOFTWARE\NORRANO\AppCenter\ApInfo\Cloudstation_PC", "WebPort", "9001"));

        // Login_Dialog returns the success address with a fresh token for args[0], so args[0] must
        // be present; Check_Login_Status judges only that address.
        bool signed_in = fb.Check_Login_Status(new Uri(FacebookClient.Login_Dialog(args[0])));
        if (signed_in)
        {
            fb.Set_Reg_KeyValue("email", fb.FB_email);
            // LoginBy 0 records a Facebook sign-in; GoogleReciver writes 1 for Google.
            fb.Set_Reg_KeyValue("LoginBy", "0");
            fb.Add_to_Own_List(fb.FB_email);
        }
        Console.WriteLine(signed_in ? "signed in" : "not signed in");
        Console.WriteLine("email: " + fb.Get_Reg_KeyValue("email"));
        Console.WriteLine("Owner: " + string.Join(", ", (string[])fb.Get_Reg_KeyValue("Owner") ?? new string[0]));

        if (args.Length > 1)
        {
            var result = new AuthResult(new Uri(args[1]));
            Console.WriteLine("code: " + result.AuthorizeCode + ", error: " + result.ErrorCode + ", error_description: " + result.ErrorDescription);
        }
    }
}
