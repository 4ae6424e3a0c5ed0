/*
 * Runs a Facebook login from a desktop app. Login_FB builds the dialog URL. Check_Login_Status
 * then inspects each navigated URI, takes the access token from its fragment, asks the Graph API
 * for the user's profile and keeps the email in FB_email. The shared FacebookClient carries the
 * AppId and AppSecret set by Login_FB and the token set by Check_Login_Status. The other methods
 * read and write values under one HKLM key: plain strings, and multi-string lists that grow
 * without exact duplicates. PublicField is the JSON shape of the profile reply.
 */
using System;
using System.Collections.Generic;
using Facebook;
using Newtonsoft.Json;
using Microsoft.Win32;

namespace GUICTLIB
{
    public class FB_Auth
    {
        public FacebookClient service = new FacebookClient();
        public string FB_email="";


        public Uri Login_FB()
        {
            service.AppId = "YOUR_FACEBOOK_APP_ID";
            service.AppSecret = "YOUR_FACEBOOK_APP_SECRET";
            // response_type=token returns the token in the redirect's fragment rather than a code,
            // which is why Check_Login_Status reads Login_Uri.Fragment.
            var parameters = new Dictionary<string, object>
            {
                {"client_id",service.AppId},
                {"redirect_uri","https://www.facebook.com/connect/login_success.html"},
                {"response_type","token"},
                {"display","popup"},
                {"fields","id,name,email"}
            };
            return service.GetLoginUrl(parameters);
        }

        public bool Check_Login_Status(Uri Login_Uri)
        {
            bool result = false;

            // A URI whose path lacks login_success.html returns false without touching the client
            // or FB_email.
            if (Login_Uri.LocalPath.IndexOf("login_success.html") != -1)
            {
                //取得FB存取碼
                service.AccessToken = Get_AccessToken(Login_Uri.Fragment);
                //取得使用者email
                if (service.AccessToken.Length != 0)
                {
                    var parameters = new Dictionary<string, object> {
                    {"fields","id,name,email"}
                };
                    // FB_email is overwritten even when the lookup yields "", so an account
                    // without an email clears an earlier value and the method returns false.
                    FB_email=Get_User_email(service.Get("me", parameters).ToString());
                    if(FB_email.Length!=0)
                    {
                        result = true;         
                    }
                }
            }

            return result;
        }

        public void Add_to_Own_List(string Owner)
        {
            // While the Owner value is missing, Get_OEM_Key returns {"N/A"}, so an Owner of
            // exactly "N/A" is not added in that case.
            string[] Data = Get_OEM_Key("Owner");
            if (Array.IndexOf(Data, Owner) == -1)
            {
                Set_OEM_Key(Owner, "Owner");
            }
        }

        string Get_User_email(string Info_str)
        {
            string email = JsonConvert.DeserializeObject<PublicField>(Info_str).email;
            // A whitespace-only email counts as missing and yields "".
            if (!string.IsNullOrEmpty(email) && !string.IsNullOrWhiteSpace(email))
            {
                return email;
            }
            else
                return "";
        }

        string Get_AccessToken(string Success_Uri)
        {
            string Access_Token="";
            // Takes the text between the first '=' and the first '&'. For example, in
            // "#access_token=abc&expires_in=5", Idx1 is 13 and becomes 14, Idx2 is 17, and the
            // result is "abc". A fragment without both characters yields "".
            int Idx1 = Success_Uri.IndexOf("=");
            int Idx2 = Success_Uri.IndexOf("&");
            if (Idx1 != -1 && Idx2 != -1)
            {
                Idx1++;
                Access_Token = Success_Uri.Substring(Idx1, (Idx2 - Idx1));
            }
            return Access_Token;
        }

        public void Set_Reg_KeyValue(string KeyName, string KeyValue)
        {
            // CreateSubKey opens the key or creates it, so this works on a first run.
            RegistryKey a_Reg_Key = Registry.LocalMachine.CreateSubKey("software\\norrano\\appcenter\\apinfo\\cloudstation_PC", RegistryKeyPermissionCheck.ReadWriteSubTree);
             a_Reg_Key.SetValue(KeyName, KeyValue, RegistryValueKind.String);
             a_Reg_Key.Close();
        }

        public object Get_Reg_KeyValue(string KeyName)
        {
            object ov;
            // Returns null when KeyName is absent. Even a read creates the key. The lowercase path
            // names the same key as the mixed-case one below, because registry key names are
            // case-insensitive.
            RegistryKey a_Reg_Key = Registry.LocalMachine.CreateSubKey("software\\norrano\\appcenter\\apinfo\\cloudstation_PC", RegistryKeyPermissionCheck.ReadWriteSubTree);
            ov = a_Reg_Key.GetValue(KeyName);
            a_Reg_Key.Close();

            return ov;
        }



        public void Set_OEM_Key(string Program_name, string Key_name)
        {
            string[] sv;
            RegistryKey a_Reg_Key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\NORRANO\AppCenter\ApInfo\Cloudstation_PC", RegistryKeyPermissionCheck.ReadWriteSubTree);

            // An existing list gets Program_name appended only if no entry equals it exactly. For
            // example, {A,B} plus C gives {A,B,C}, while {A,B} plus A stays unchanged. A missing
            // value starts as {Program_name}. Either way the list is written back as REG_MULTI_SZ.
            if (a_Reg_Key.GetValue(Key_name) != null)
            {
                sv = (string[])a_Reg_Key.GetValue(Key_name);
                if (Array.IndexOf(sv, Program_name) == -1)
                {
                    Array.Resize(ref sv, sv.Length + 1);
                    sv[sv.Length - 1] = Program_name;
                }
                else if (Program_name.IndexOf("\\") == -1)
                {
                }
            }
            else
            {
                sv = new string[1];
                sv[0] = Program_name;
            }
            a_Reg_Key.SetValue(Key_name, sv, RegistryValueKind.MultiString);
            a_Reg_Key.Close();

        }

        void Remove_OEM_Key(string Program_name, string Key_name)
        {
            string[] sv;
            RegistryKey a_Reg_Key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\NORRANO\AppCenter\ApInfo\Cloudstation_PC");

            if (a_Reg_Key.GetValue(Key_name) != null)
            {
                sv = (string[])a_Reg_Key.GetValue(Key_name);
                // The value is deleted and each surviving item is re-added through Set_OEM_Key,
                // which recreates it in the same order. Items containing Program_name anywhere are
                // dropped, e.g. removing App from {App, MyApp, Tool} leaves {Tool}. If nothing
                // survives, the value stays deleted.
                a_Reg_Key.DeleteValue(Key_name);
                foreach (string Item in sv)
                {
                    if (Item.IndexOf(Program_name) == -1)
                    {
                        Set_OEM_Key(Item, Key_name);
                    }
                }

            }
            else
            {
                sv = new string[1];
                sv[0] = "N/A";
            }
            a_Reg_Key.Close();


        }

        string[] Get_OEM_Key(string Key_name)
        {
            string[] sv;
            RegistryKey a_Reg_Key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\NORRANO\AppCenter\ApInfo\Cloudstation_PC");
            // A missing value yields the one-element list {"N/A"}, never null or empty.
            if (a_Reg_Key.GetValue(Key_name) != null)
            {
                sv = (string[])a_Reg_Key.GetValue(Key_name);
            }
            else
            {
                sv = new string[1];
                sv[0] = "N/A";
            }
            a_Reg_Key.Close();

            return sv;
        }
    }
    /// <summary>
    /// Get_User_email reads only email; id and name map the other requested fields.
    /// </summary>
    public class PublicField
    {
        public string id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
    }
}
