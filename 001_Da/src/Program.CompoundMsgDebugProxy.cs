/*
 * Wraps a CompoundMsg so the message sequence it carries can be read through Item; each read
 * returns the wrapped message's item field as it is at that moment.
 */
using System.Collections.Generic;

namespace Da
{
    public static partial class Program
    {
        public partial class Msg
        {
            internal partial class CompoundMsgDebugProxy
            {
                internal Program.Msg.CompoundMsg _obj;

                public CompoundMsgDebugProxy(Program.Msg.CompoundMsg obj)
                {
                    _obj = obj;
                }

                public IEnumerable<Program.Msg> Item
                {
                    get
                    {
                        return _obj.item;
                    }
                }
            }
        }
    }
}
