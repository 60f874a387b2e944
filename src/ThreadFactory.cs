/*
 * Starts a new thread that runs an IThreader's threadDo method and names it with either a fresh
 * GUID string or a caller-given name. The newThread overloads record the thread in the shared
 * static threadHash under that name before starting it, so selectThreadFromName can later look it
 * up. The other starters skip the table. A marshaling struct with an ANSI string field is also
 * declared here.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Zentaren.Thread
{
    public class ThreadFactory
    {
        /// <summary>
        /// Maps thread name to Thread; nothing in this class removes entries.
        /// </summary>
        public static System.Collections.Hashtable threadHash = new System.Collections.Hashtable();

        /// <summary>
        /// Returns the Thread object itself and leaves threadHash untouched.
        /// </summary>
        public static  System.Threading.Thread newThreadReturnThread(IThreader threader)
        {         
            System.Threading.Thread tempthread = new System.Threading.Thread(threader.threadDo);
            tempthread.Name = Guid.NewGuid().ToString();
            tempthread.Start();
            return tempthread;
        }


        public static string newThread(IThreader threader)
        {
            System.Threading.Thread tempthread = new System.Threading.Thread(threader.threadDo);
            tempthread.Name = Guid.NewGuid().ToString();
            // The thread is added before Start, so it can be looked up by its name as soon as it
            // runs.
            threadHash.Add(tempthread.Name, tempthread);
            tempthread.Start();
            return tempthread.Name;
        }
        

        /// <summary>
        /// The caller's name must be unique in threadHash; a repeated or null name makes Hashtable.Add
        /// throw before the thread starts.
        /// </summary>
        public static string  newThread(IThreader threader, string trheadName)
        {
            System.Threading.Thread tempthread = new System.Threading.Thread(threader.threadDo);
            tempthread.Name = trheadName;
            threadHash.Add(tempthread.Name, tempthread);
            tempthread.Start();
            return tempthread.Name;
        }


        public static string newThreadWidthOutHash(IThreader threader)
        {
            System.Threading.Thread tempthread = new System.Threading.Thread(threader.threadDo);
            tempthread.Name = Guid.NewGuid().ToString();
            tempthread.Start();
            return tempthread.Name;
        }

        public static System.Threading.Thread selectThreadFromName(string name)
        {
            // Yields null for an unknown name, since the Hashtable indexer returns null for a
            // missing key.
            return (System.Threading.Thread)threadHash[name];
           
        }

    }

    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]    //注意此处LPStr对应string   
        public string lpData;
    }

}
