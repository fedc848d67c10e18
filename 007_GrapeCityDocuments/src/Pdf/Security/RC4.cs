namespace GrapeCity.Documents.Pdf.Security
{
	/// <summary>
	/// The RC4 stream cipher of the standard security handler (PDF 1.7, 7.6.2). SetKey starts a new
	/// key stream; Process encrypts or decrypts the data in place, going on with the same stream.
	/// </summary>
	internal class RC4
	{
		private readonly byte[] _s = new byte[256];
		private int _i, _j;

		public void SetKey(byte[] key)
		{
			SetKey(key, 0, key.Length);
		}

		public void SetKey(byte[] key, int offset, int length)
		{
			for (int i = 0; i < 256; i++)
				_s[i] = (byte)i;
			for (int i = 0, j = 0; i < 256; i++)
			{
				j = (j + _s[i] + key[offset + i % length]) & 0xFF;
				(_s[i], _s[j]) = (_s[j], _s[i]);
			}
			_i = _j = 0;
		}

		public void Process(byte[] data)
		{
			for (int k = 0; k < data.Length; k++)
			{
				_i = (_i + 1) & 0xFF;
				_j = (_j + _s[_i]) & 0xFF;
				(_s[_i], _s[_j]) = (_s[_j], _s[_i]);
				data[k] ^= _s[(_s[_i] + _s[_j]) & 0xFF];
			}
		}
	}
}
