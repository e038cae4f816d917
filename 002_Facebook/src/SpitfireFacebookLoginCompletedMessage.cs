/*
 * Holds a login result: logged-in flag, error and session user.
 */
using Velrono;
using TorroVel;
using Facebook.Unity;
using UniRx;
using UnityEngine;

public class SpitfireFacebookLoginCompletedMessage
{
    public bool isLoggedIn;
    public Error Error;
    public SessionUser User;
}
