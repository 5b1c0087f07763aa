// Stand-in for YP.Common.Encrypt, the maker's library that hides the local override settings.
// By the project's rules no working decoder is written: toDecrypt refuses. App.config ships those
// settings empty, so LoginViewModel skips the overrides and never calls it.
using System;

namespace YP.Common.Encrypt
{
    public class Encrypt
    {
        public Encrypt(string key) { }

        public string toDecrypt(string text)
        {
            throw new NotSupportedException("YP.Common.Encrypt stand-in: local settings can't be decrypted here");
        }
    }
}
