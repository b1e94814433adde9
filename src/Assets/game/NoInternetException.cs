/*
 * Empty marker exception that InvalidOperationException handlers also catch.
 */
using System;

namespace Assets.game {
    class NoInternetException : InvalidOperationException {
        
    }
}
