/*
 * Tests how errors are forwarded between managers and how an update batch rolls back. Step writes
 * its calls into a list shared between steps, and when Result is false it raises a warning before
 * failing. Batch registers its steps in the order given. In the first test, a child connected to a
 * parent sends each kind of error to the parent's matching event. An unknown error also reaches
 * the child's own handler, after the parent's. Disconnecting stops the forwarding.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.Framework.Data.Models;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using TeldaNex.Tests.Support;
using Xunit;

namespace TeldaNex.Tests.Framework
{
    public class ManagerTests
    {
        private class Manager : AbsManager
        {
            public Task Handle(Exception ex) => HandleException(ex);
        }

        /// <summary>
        /// LoadOldData returns backup text for each step, and SaveData logs restoring it, so the
        /// call list shows which backups came back and in what order.
        /// </summary>
        private class Step : UpdateManager
        {
            public bool Result = true;
            public object Saved;
            public List<string> Calls;
            public string Name;
            public override Task<bool> NeedUpdate() => Task.FromResult(true);
            public override async Task<bool> UpdateData()
            {
                Calls.Add(Name + " update");
                if (!Result)
                {
                    await HandleException(new WarningException(new Warning { Title = "w", DisplayName = Name }));
                }
                return Result;
            }
            public override Task<object> LoadOldData() => Task.FromResult<object>(Name + " backup");
            public override Task SaveData(object data)
            {
                Calls.Add("restore " + data);
                return Task.CompletedTask;
            }
        }

        private class OtherStep : Step
        {
        }

        /// <summary>
        /// Steps are added in constructor order, which sets the order of both the updates and the
        /// restores in the call list.
        /// </summary>
        private class Batch : UpdateBatchManager
        {
            public Batch(params UpdateManager[] steps)
            {
                foreach (var step in steps)
                {
                    AddManager(step);
                }
            }
            public override Task<bool> NeedUpdate() => Task.FromResult(true);
        }

        public ManagerTests()
        {
            _ = TestDevice.Shared;
        }

        [Fact]
        public async Task OneTypedEventAndChainedForwarding()
        {
            var child = new Manager();
            var parent = new Manager();
            parent.ConnectToManager(child);
            var seen = new List<string>();
            parent.WarningError += (s, e) => seen.Add("warning");
            parent.ServerUnavailableError += (s, e) => seen.Add("unavailable");
            parent.UnknowError += e => seen.Add("unknown");
            child.UnknowError += e => seen.Add("child unknown");

            await child.Handle(new WarningException(new Warning()));
            await child.Handle(new ServiceUnavailableException("503"));
            await child.Handle(new InvalidOperationException());
            Assert.Equal(new[] { "warning", "unavailable", "unknown", "child unknown" }, seen);

            parent.DisconnectFromManager(child);
            await child.Handle(new WarningException(new Warning()));
            Assert.Equal(4, seen.Count);
        }

        [Fact]
        public async Task FailedBatchRestoresBackupsAndLetsTheChildGo()
        {
            var calls = new List<string>();
            var first = new Step { Name = "a", Calls = calls };
            var failing = new OtherStep { Name = "b", Calls = calls, Result = false };
            var batch = new Batch(first, failing);
            int warnings = 0;
            batch.WarningError += (s, e) => warnings++;

            // With step b failing, both updates are logged in order, then every backup is restored
            // in step order, and b's warning reaches the batch exactly once.
            Assert.False(await batch.UpdateData(false, true, false));
            Assert.Equal(new[] { "a update", "b update", "restore a backup", "restore b backup" }, calls);
            Assert.Equal(1, warnings);

            // The failing child is no longer connected, so its later errors stay its own.
            await failing.UpdateData();
            Assert.Equal(1, warnings);
        }
    }
}
