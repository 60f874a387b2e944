/*
 * Contract for work handed to ThreadFactory, whose threadDo becomes a thread's entry point.
 */
namespace Zentaren.Thread
{
   public interface IThreader
    {
        void setParam(object o);
        void threadDo();
    }
}
