/*
 * Marks a class as the handler for a given command type; deriving from PreserveAttribute keeps
 * Unity's code stripping from removing it.
 */
using System;
using UnityEngine.Scripting;

namespace Assets.game {
    public class CommandHandlerAttribute : PreserveAttribute {
        public CommandHandlerAttribute(Type commandType) {
            this.commandType = commandType;
        }

        public Type commandType { get; private set; }
    }
}
