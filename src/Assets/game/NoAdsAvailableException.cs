/*
 * Empty marker exception; catching InvalidOperationException also catches it.
 */
using System;

namespace Assets.game {
    class NoAdsAvailableException : InvalidOperationException {
        
    }
}
