/*
 * Checks an email address against a regular expression and logs whether the user is opted in; on
 * Start it runs this on the inspector-set test address.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class VidiEmi : MonoBehaviour
{
    public string TestEmailAddress;

    void Start()
    {
        OptInUser(TestEmailAddress, true);
    }


    public static bool OptInUser(string emailAddress, bool isConfirmBoxChecked)
    {
        if (!IsEmailValid(emailAddress))
        {
            Debug.Log("Vidi Edi: Email address is invalid " + emailAddress);
            return false;
        }
        else
        {
            Debug.Log("Vidi Edi: Opt In User " + emailAddress);
        }
        return true;
    }



    static bool IsEmailValid(string emailAddress)
    {
        return Regex.IsMatch(
                emailAddress,
                @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,4}$");
    }
}
