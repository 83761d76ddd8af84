/*
 * Decodes a hex-encoded string by XOR against a key derived from a password.
 */
namespace FendaNo.BD.HG.TO
{
    using System;

    public class SeguridadBD_TO : BaseBD
    {
        #region Public Constructors

        public SeguridadBD_TO(Motor motor)
            : base(motor)
        {
        }
        #endregion Public Constructors

        #region Public Methods

        public string Desencriptar(string Entrada, string Password)
        {
            string Temp = "", Cifrado = "";
            int I, K = 0;
            // Builds the key text by writing each password character's numeric code in decimal, so
            // "A" becomes "65". The key bytes used later are these digit characters ('6' is 54),
            // not the password characters.
            for (I = 0; I <= (Password.Length - 1); I++)
            {
                Cifrado = Cifrado + Convert.ToString(Convert.ToInt32(Password[I]));
            }

            // Input is read two hex digits at a time, so an odd length makes Substring throw. An
            // empty password throws on the first Cifrado lookup. Key digits wrap back to the start
            // when used up. Example: with key "65", "7F" is 127, and 127 XOR 54 gives 73, which is
            // 'I'.
            for (I = 0; I <= (Entrada.Length - 1); I += 2)
            {
                int C = Cifrado[K];
                K = K + 1;

                if ((K >= Cifrado.Length))
                {
                    K = 0;
                }

                char NChar;
                string strChar;
                strChar = Entrada.Substring(I, 2);
                NChar = Convert.ToChar(Convert.ToInt16(strChar, 16));
                Temp = Temp + Convert.ToChar(C ^ NChar);
            }

            // Trailing whitespace in the decoded text is removed before it is returned.
            return Temp.TrimEnd();
        }
        #endregion Public Methods
    }
}
