using Microsoft.Win32;
using System;

namespace GUICTLIB
{
    public class Google_Auth
    {
            // Sent as state on every Google_Uri of this object; GoogleReciver takes a code only
            // when the redirect brings it back.
            private string State = Guid.NewGuid().ToString("N");

            /// <summary>
            /// Asks for an authorization code with this object's random state. approval_prompt=force
            /// shows the consent screen on every login.
            /// </summary>
            public string Google_Uri()
            {
                // The whole redirect_uri is URL-encoded so its own '?' and '&' do not split the
                // outer query. FromDev is "Google_PC" directly followed by the machine name, e.g.
                // Google_PCDESK1 on a machine named DESK1. response_type=code asks for a code
                // rather than a token.
                var url = string.Format("https://accounts.google.com/o/oauth2/auth?scope={0}&state={1}&redirect_uri={2}&response_type=code&client_id={3}&approval_prompt=force", 
                    System.Web.HttpUtility.UrlEncode("openid email"), State, System.Web.HttpUtility.UrlEncode("http://127.0.0.1:9001/Login.xml?Type=Google&FromDev=Google_PC" + Environment.MachineName), 
                    System.Web.HttpUtility.UrlEncode("YOUR_GOOGLE_CLIENT_ID"));

                return url;
            }

            public void Set_Reg_KeyValue(string KeyName, string KeyValue)
            {
                // Overwrites KeyName as a plain string, creating the key if it is absent.
                RegistryKey a_Reg_Key = Registry.LocalMachine.CreateSubKey(@"software\norrano\appcenter\apinfo\cloudstation_PC", RegistryKeyPermissionCheck.ReadWriteSubTree);
                a_Reg_Key.SetValue(KeyName, KeyValue, RegistryValueKind.String);
                a_Reg_Key.Close();
            }

            public object Get_Reg_KeyValue(string KeyName)
            {
                object ov;
                RegistryKey a_Reg_Key = Registry.LocalMachine.CreateSubKey(@"software\norrano\appcenter\apinfo\cloudstation_PC", RegistryKeyPermissionCheck.ReadWriteSubTree);
                ov = a_Reg_Key.GetValue(KeyName);
                a_Reg_Key.Close();

                return ov;
            }

            public void Set_OEM_Key(string Program_name, string Key_name)
            {
                string[] sv;
                RegistryKey a_Reg_Key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\NORRANO\AppCenter\ApInfo\Cloudstation_PC", RegistryKeyPermissionCheck.ReadWriteSubTree);

                // Appends Program_name only if no entry equals it exactly; otherwise the list is
                // written back unchanged. A missing value starts as a one-element list.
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
                    // Items containing Program_name as a substring are dropped, and the others are
                    // re-added one by one through Set_OEM_Key after the value is deleted.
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
                // A missing value gives {"N/A"} instead of null.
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
            public string Get_Web_Port(string Reg_Key_name,string Key_name,string Def_Port_value)
            {
                string port=Def_Port_value; 
                // Any exception is swallowed and port is returned as it stands at that point, e.g.
                // Def_Port_value when opening or creating the key fails.
                try 
                {
                    // Registry32 selects the 32-bit view whatever the process bitness; on 64-bit
                    // Windows this lies under WOW6432Node, unlike the default view used by the
                    // other methods here.
                    var rkey32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    RegistryKey a_Reg_Key = rkey32.CreateSubKey(Reg_Key_name, RegistryKeyPermissionCheck.ReadWriteSubTree);

                    if (a_Reg_Key != null)
                    {
                        // A missing value is created from Def_Port_value, e.g. a first call with
                        // "9001" stores and returns "9001". Later calls return the stored string
                        // even if a different default is passed.
                        port = (string)a_Reg_Key.GetValue(Key_name, null);
                        if (port  == null)
                        {
                            a_Reg_Key.SetValue(Key_name, Def_Port_value);
                            port = Def_Port_value;
                        }                      
                        a_Reg_Key.Close();
                    }
                    rkey32.Close();
                }
                catch (Exception)
                {
                }
                return port;
            }
    }
}
