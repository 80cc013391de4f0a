// One cancellable calculation at a time: the manager holds the current token source (Program.cs endSession/startSession/tryCancelSession), a session hands out its token and ends itself when disposed.
using System;
using System.Threading;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Program
    {
        [Serializable]
        public sealed class CancellationSessionManager
        {
            /// <summary>The source of the running session; null while none runs.</summary>
            internal CancellationTokenSource cts;

            /// <summary>Opens a session (throws while one is still open); dispose it to end it.</summary>
            public CancellationSession StartSession() => startSession(this, null);

            /// <summary>Asks the running session, if any, to cancel; the session still has to end.</summary>
            public void TryCancelCurrentSession() => tryCancelSession(this, null);
        }

        [Serializable]
        public sealed class CancellationSession : IDisposable
        {
            internal readonly CancellationToken token;
            /// <summary>Called once on Dispose; startSession passes `EndCancellationSession`, which ends the session on its manager.</summary>
            internal readonly FSharpFunc<Unit, Unit> ender;
            internal bool ended;

            public CancellationSession(CancellationToken token, FSharpFunc<Unit, Unit> ender)
            {
                this.token = token;
                this.ender = ender;
            }

            public CancellationToken Token => token;

            public void Dispose()
            {
                if (!ended)
                {
                    ended = true;
                    ender.Invoke(null);
                }
            }
        }
    }
}
