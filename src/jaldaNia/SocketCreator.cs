/*
 * Keeps a type registered through Initialize and creates new instances of it as ISocket.
 * CreateSocket throws until Initialize has accepted a type.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Reflection;

namespace jaldaNia
{
    /// <summary>
    /// ソケットの抽象化
    /// </summary>
	public static class SocketCreator
    {
        static private Type SocketType;

        public static void Initialize( Type socketType ){
            Type socketIf = typeof(ISocket);
            // Types that cannot be assigned to ISocket are rejected, so the cast in CreateSocket
            // cannot fail.
            if(!socketIf.GetTypeInfo().IsAssignableFrom(socketType.GetTypeInfo())){
                throw new InvalidOperationException("Require ISocket type.");
            }
            SocketType = socketType;
        }

        public static ISocket CreateSocket(){
            if(SocketType == null){
                throw new InvalidOperationException("SocketCreator is not initialized.");
            }
            // Activator needs a public parameterless constructor on the registered type.
            return (ISocket)Activator.CreateInstance(SocketType);
        }

    }
}
