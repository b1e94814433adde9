/*
 * Empty marker exception; an InvalidOperationException catch also handles it.
 */
using System;

namespace Assets.game {
    class NoEnoughtTicketException : InvalidOperationException {
        
    }
}
