/*
 * Reversible text cipher. Encriptar pads input to at least 10 characters, XORs each character with
 * a cycling key and writes two uppercase hex digits per character. Desencriptar reads those pairs
 * back, applies the same key and trims the trailing padding.
 */
using EvbeLio.PP.Interfaces;
using System;

namespace EvbeLio.PP.Negocio
{
    public class ToolkitSt : IToolkitSt
    {

        private static string Password = "<CLAVE_CIFRADO>";


        public static string Encriptar(string Entrada)
        {
            string Salida;
            string Out = "";
            string PasswordA = "";

            if (Entrada.Length < 10)
                Entrada += new String(' ', 10 - Entrada.Length);

            // The key stream is the decimal character codes of the password written out, so each
            // key value is the code of one digit. Example: 'A' gives "65", so key values 54 and
            // 53.
            for (int x = 0; x < Password.Length; x++)
                PasswordA += Convert.ToInt16(Password[x]).ToString();

            int Ptr = 0;
            for (int x = 0; x < Entrada.Length; x++)
            {
                Int64 P, E, S;
                P = PasswordA[Ptr];
                Ptr++;
                if (Ptr >= (PasswordA.Length))
                    Ptr = 0;
                E = Entrada[x];
                S = P ^ E;
                Salida = String.Format("{0:x2}", S).ToUpper();
                if (Salida.Length < 2)
                    Salida = "0" + Salida;

                Out += Salida;
            }
            return Out;
        }


        public static string Desencriptar(string Entrada)
        {
            string Salida;
            string Out = "";
            string PasswordA = "";

            for (int x = 0; x < Password.Length; x++)
                PasswordA += Convert.ToInt16(Password[x]).ToString();

            int Ptr = 0;
            // Input must have even length, since each step reads two hex characters. The key
            // position advances exactly as in Encriptar, so the pairs decode in order.
            for (int x = 0; x < Entrada.Length; x += 2)
            {
                int P, S;
                char E;
                P = PasswordA[Ptr];
                Ptr++;
                if (Ptr >= (PasswordA.Length))
                    Ptr = 0;
                Salida = Entrada.Substring(x, 2);
                S = Convert.ToInt16(Salida, 16);
                E = Convert.ToChar(P ^ S);
                Out += E.ToString();
            }

            return Out.TrimEnd();
        }
    }
}
