/*
 * Tests registry reads and writes shared by FB_Auth and Google_Auth. Fresh GUID names keep each
 * run apart from values left by earlier runs.
 */
using System;
using System.Linq;
using GUICTLIB;
using Xunit;

// One class, so the tests that share the registry key run one after another.
public class RegistryTests
{
    static string Unique()
    {
        return Guid.NewGuid().ToString("N");
    }

    [Fact]
    public void Reg_KeyValue_round_trip()
    {
        string name = Unique();
        new FB_Auth().Set_Reg_KeyValue(name, "ann@example.com");
        // Written through one class and read through the other, so both must use the same key.
        Assert.Equal("ann@example.com", new Google_Auth().Get_Reg_KeyValue(name));
    }

    [Fact]
    public void Add_to_Own_List_adds_a_name_once_in_order()
    {
        var fb = new FB_Auth();
        string a = Unique(), b = Unique();
        fb.Add_to_Own_List(a);
        fb.Add_to_Own_List(b);
        fb.Add_to_Own_List(a);
        var owners = (string[])fb.Get_Reg_KeyValue("Owner");
        // Owner may already hold names from earlier runs, so only the last two are compared, and a
        // repeated name must not be appended again.
        Assert.Equal(new[] { a, b }, owners.Skip(owners.Length - 2));
        Assert.Single(owners, a);
    }

    [Fact]
    public void Google_Set_OEM_Key_creates_then_appends_once()
    {
        var google = new Google_Auth();
        string key = Unique();
        google.Set_OEM_Key("a", key);
        google.Set_OEM_Key("b", key);
        google.Set_OEM_Key("a", key);
        Assert.Equal(new[] { "a", "b" }, google.Get_Reg_KeyValue(key));
    }

    [Fact]
    public void Get_Web_Port_writes_the_default_back_once()
    {
        var google = new Google_Auth();
        string key = @"SOFTWARE\NORRANO\" + Unique();
        Assert.Equal("9001", google.Get_Web_Port(key, "WebPort", "9001"));
        // The second call finds the stored 9001 and ignores the new default 9002.
        Assert.Equal("9001", google.Get_Web_Port(key, "WebPort", "9002"));
    }
}
