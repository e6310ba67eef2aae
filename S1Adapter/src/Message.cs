/*
 * Wraps reply bytes as a BaseMessage, either keeping the caller's array or, through the second
 * constructor, a copy.
 */
using System;
using Core;

namespace S1Adapter {
    public class Message : BaseMessage {

        public Message(byte[] array) {
            data = array;
        }

        public Message(byte[] array, bool raw) {
            data = new byte[array.Length];
            System.Array.Copy(array, data, array.Length);            
        }
    }
}
