/*
 * Runs one Printer per command-line argument, each handed to ThreadFactory with the argument as
 * its thread name, then finds each thread again by that name and joins it. If the factory throws
 * ArgumentException for a name, its message is printed instead.
 */
using System;
using Zentaren.Thread;

namespace Example
{
    /// <summary>
    /// Prints the value it was given and the name of the thread it ran on.
    /// </summary>
    public class Printer : IThreader
    {
        /// <summary>
        /// Set by setParam before the handoff and read by threadDo on the new thread.
        /// </summary>
        private object param;

        public void setParam(object o)
        {
            param = o;
        }

        public void threadDo()
        {
            Console.WriteLine(param + " ran on thread " + System.Threading.Thread.CurrentThread.Name);
        }
    }

    public class Program
    {
        public static void Main(string[] args)
        {
            foreach (string argument in args)
            {
                Printer printer = new Printer();
                // Set before the factory call, since threadDo reads the value on the new thread.
                printer.setParam(argument);
                try
                {
                    ThreadFactory.newThread(printer, argument);
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine(e.Message);
                }
            }
            // A separate second loop, so all threads are started before the first Join blocks
            // Main.
            foreach (string argument in args)
            {
                ThreadFactory.selectThreadFromName(argument).Join();
            }
        }
    }
}
