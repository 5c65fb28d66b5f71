/*
 * Collects disposable objects registered from any thread and disposes them all when Collect is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Obnevio.Project
{
   public static class GarbageCollector
   {
      static ConcurrentBag<IDisposable> objectsToDispose = new ConcurrentBag<IDisposable>();

      public static void Register(IDisposable objectToDispose)
      {
         objectsToDispose.Add(objectToDispose);
      }

      public static void Collect()
      {
         List<IDisposable> failedToDisposeObjects = new List<IDisposable>();

         // Drains the bag until it is empty, including objects added by other threads meanwhile; a
         // null entry is taken and dropped.
         while
         (
            !objectsToDispose.IsEmpty
         )
         {
            IDisposable itemToDispose;
            if
            (
               objectsToDispose.TryTake(out itemToDispose)
               && itemToDispose != null
            )
            {
               try
               {
                  itemToDispose.Dispose();
               }
               catch
               {
                  failedToDisposeObjects.Add(itemToDispose);
               }
            }
         }

         // Failed objects are put back only after the loop, which would otherwise take them again
         // forever; they are retried on the next Collect.
         foreach (IDisposable item in failedToDisposeObjects)
         {
            objectsToDispose.Add(item);
         }
      }
   }
}
