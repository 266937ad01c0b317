/*
 * Declares an empty singleton component with no members.
 */
using System.Net.WebSockets;
using UnityEngine;

namespace Net
{
    public class Socket : MonoSingleton<Socket>
    {
    }
}
