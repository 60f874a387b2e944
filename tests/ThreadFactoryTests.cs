/*
 * Tests ThreadFactory with RecordingThreader jobs, which record their value and thread name and
 * then signal an event. The tests check which calls register a thread that selectThreadFromName
 * can find, that rejected names never run their job, and that COPYDATASTRUCT marshals lpData as an
 * ANSI string pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace Zentaren.Thread.Tests
{
    /// <summary>
    /// Records the value set before the start with the name of the thread it ran on.
    /// </summary>
    public class RecordingThreader : IThreader
    {
        public object param;
        public string ran;
        /// <summary>
        /// Lets a test wait for a job it has no Thread handle for, and confirm that a refused job
        /// never ran.
        /// </summary>
        public ManualResetEventSlim done = new ManualResetEventSlim();

        public void setParam(object o)
        {
            param = o;
        }

        public void threadDo()
        {
            // Written before done.Set, so a test that sees the event set also sees this value.
            ran = param + " on " + System.Threading.Thread.CurrentThread.Name;
            done.Set();
        }
    }

    public class ThreadFactoryTests
    {
        private static RecordingThreader job(object value)
        {
            RecordingThreader threader = new RecordingThreader();
            threader.setParam(value);
            return threader;
        }

        [Fact]
        public void UnrecordedJobsRunWithTheirValue()
        {
            RecordingThreader first = job("a");
            System.Threading.Thread thread = ThreadFactory.newThreadReturnThread(first);
            RecordingThreader second = job("b");
            string name = ThreadFactory.newThreadWidthOutHash(second);
            // newThreadWidthOutHash returns only a name, so the second job is awaited through its
            // event instead of Join.
            Assert.True(thread.Join(5000) && second.done.Wait(5000));
            Assert.Equal("a on " + thread.Name, first.ran);
            Assert.Equal("b on " + name, second.ran);
            // The assertion passes only if both lookups return null, so neither call may register
            // its thread by name.
            Assert.Null(ThreadFactory.selectThreadFromName(thread.Name) ?? ThreadFactory.selectThreadFromName(name));
        }

        [Fact]
        public void RecordedJobsRunOnTheThreadFoundByName()
        {
            // ThreadFactory state is static and shared by all tests, so each test uses names that
            // no other test registers.
            RecordingThreader first = job("c");
            string guidName = ThreadFactory.newThread(first);
            RecordingThreader second = job("d");
            Assert.Equal("recorded", ThreadFactory.newThread(second, "recorded"));
            System.Threading.Thread firstThread = ThreadFactory.selectThreadFromName(guidName);
            System.Threading.Thread secondThread = ThreadFactory.selectThreadFromName("recorded");
            Assert.True(firstThread.Join(5000) && secondThread.Join(5000));
            Assert.Equal("c on " + firstThread.Name, first.ran);
            Assert.Equal("d on " + secondThread.Name, second.ran);
            Assert.True(Guid.TryParse(guidName, out _));
            Assert.Null(ThreadFactory.selectThreadFromName("never-recorded"));
        }

        [Fact]
        public void RefusedNamesNeverRunTheirJob()
        {
            // Registers the name first, so the next call with it is a duplicate.
            ThreadFactory.newThread(job("e"), "repeated");
            RecordingThreader repeated = job("f");
            RecordingThreader unnamed = job("g");
            Assert.Throws<ArgumentException>(() => ThreadFactory.newThread(repeated, "repeated"));
            Assert.Throws<ArgumentNullException>(() => ThreadFactory.newThread(unnamed, null));
            // Waits half a second for the duplicate's job, and checks the unnamed job only once.
            Assert.False(repeated.done.Wait(500) || unnamed.done.IsSet);
        }

        [Fact]
        public void CopyDataMarshalsLpDataAsAnsiString()
        {
            // cbData is 6, which is the five characters plus the terminating null of the ANSI
            // copy.
            COPYDATASTRUCT data = new COPYDATASTRUCT { dwData = (IntPtr)7, cbData = 6, lpData = "hello" };
            IntPtr native = Marshal.AllocHGlobal(Marshal.SizeOf<COPYDATASTRUCT>());
            Marshal.StructureToPtr(data, native, false);
            // Reads the raw value in the lpData field, which must be a pointer to separate text
            // rather than inline characters.
            IntPtr text = Marshal.ReadIntPtr(native, (int)Marshal.OffsetOf<COPYDATASTRUCT>("lpData"));
            Assert.Equal("hello", Marshal.PtrToStringAnsi(text));
            COPYDATASTRUCT back = Marshal.PtrToStructure<COPYDATASTRUCT>(native);
            Assert.Equal((data.dwData, data.cbData, data.lpData), (back.dwData, back.cbData, back.lpData));
            // Frees the string that StructureToPtr allocated for lpData before the block itself is
            // freed.
            Marshal.DestroyStructure<COPYDATASTRUCT>(native);
            Marshal.FreeHGlobal(native);
        }
    }
}
