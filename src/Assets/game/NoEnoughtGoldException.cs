/*
 * Empty marker exception, caught by any InvalidOperationException handler as well.
 */
using System;

namespace Assets.game {
    class NoEnoughtGoldException : InvalidOperationException {
        
    }
}
