// Stand-in for Aspose.Email's License: no key is valid here, so SetLicense always refuses.
using System;
using System.IO;

namespace Aspose.Email
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("The license is not valid for this product.");
        }
    }
}
