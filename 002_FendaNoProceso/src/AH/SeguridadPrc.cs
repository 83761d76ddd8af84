using System.Security.Cryptography;
using System.Text;

namespace FendaNo.Proceso.AH;

public class SeguridadPrc
{
    public SeguridadPrc()
    {
    }

    private const string CLAVE_PRIVADA = "CLAVE_PRIVADA_PLACEHOLDER";
    
    /// <summary>
    /// Pads the input to at least 10 characters and XORs each character with the next character of
    /// the key digit string. Each result is written as two uppercase hex digits.
    /// </summary>
    public static string Encriptar(string entrada)
    {
        // Asignando variables y creando arrays.
        string clave_de_acceso = CLAVE_PRIVADA;
        string re;
        string cadena_de_caracteres_encriptada = "";
        string cadena_de_caracteres_Key = "";
        // "abc" gains 7 spaces and encrypts to 20 hex digits. Desencriptar trims trailing spaces,
        // so spaces the input ended with are lost too.
        if (entrada.Length < 10)
            entrada += new string(' ', 10 - entrada.Length);
        // Obteniendo el cógigo ascii de cada caracter y almacenándolo en otro array.
        for (int j = 0; j < clave_de_acceso.Length; j++)
            cadena_de_caracteres_Key += Convert.ToInt16(clave_de_acceso[j]).ToString();

        // Inicializando variables.
        int numero_de_letra_encriptada;
        int posicion_dentro_de_la_key_Actual = 0;
        int posicion_dentro_de_la_key_Siguiente = 0;
        int caracter_numerico_clave_entrada;
        // Recorriendo cada letra de la cadena de entrada.
        for (int k = 0; k < entrada.Length; k++)
        {
            // Obteniendo el ascii de cada key en el cual se basará la encriptación
            posicion_dentro_de_la_key_Actual = cadena_de_caracteres_Key[posicion_dentro_de_la_key_Siguiente];

            posicion_dentro_de_la_key_Siguiente++;
            // Control del final del array de la key, al llegar al final la posición siguiente es 0.
            if (posicion_dentro_de_la_key_Siguiente >= cadena_de_caracteres_Key.Length)
                posicion_dentro_de_la_key_Siguiente = 0;
            // Obteniendo ascii del caracter de entrada.
            caracter_numerico_clave_entrada = entrada[k];
            // Operación XOR y convertimos hexadecimal
            numero_de_letra_encriptada = posicion_dentro_de_la_key_Actual ^ caracter_numerico_clave_entrada;
            // Almacenando resultado.
            re = string.Format("{0:x2}", numero_de_letra_encriptada).ToUpper();
            // A round trip holds only for character codes below 256, since Desencriptar reads back
            // exactly two hex digits per character.
            if (re.Length < 2)
                re = "0" + re;
            cadena_de_caracteres_encriptada += re;
        }

        return cadena_de_caracteres_encriptada;
    }


    public static string Desencriptar(string entrada)
    {
        string clave_de_acceso = CLAVE_PRIVADA;
        string m;
        string cadena_de_caracteres_desencriptada = "";
        string cadena_de_caracteres_Key = "";
        int posicion_dentro_de_la_key_Actual = 0;
        int posicion_dentro_de_la_key_Siguiente = 0;
        for (int j = 0; j < clave_de_acceso.Length; j++)
            cadena_de_caracteres_Key += Convert.ToInt32(clave_de_acceso[j]).ToString();

        int asc_letra_encriptada;
        int caracter_numerico_clave_salida;
        // Input must be an even-length hex string. An odd length makes Substring throw on the last
        // pair.
        for (int k = 0; k < entrada.Length; k += 2)
        {
            posicion_dentro_de_la_key_Actual = cadena_de_caracteres_Key[posicion_dentro_de_la_key_Siguiente];
            posicion_dentro_de_la_key_Siguiente++;
            if (posicion_dentro_de_la_key_Siguiente >= cadena_de_caracteres_Key.Length)
                posicion_dentro_de_la_key_Siguiente = 0;
            m = entrada.Substring(k, 2);
            caracter_numerico_clave_salida = Convert.ToInt16(m, 16);
            asc_letra_encriptada = posicion_dentro_de_la_key_Actual ^ caracter_numerico_clave_salida;
            cadena_de_caracteres_desencriptada += (char)asc_letra_encriptada;
        }

        return cadena_de_caracteres_desencriptada.TrimEnd();
    }

    //Solo usado para el usuario externo 
    public static string EncriptarUsuarioExterno(string Clave)
    {
        var sha = SHA256.Create();
        var bytes = Encoding.UTF8.GetBytes(Clave);
        var hash = sha.ComputeHash(bytes);
        return GetStringFromHash(hash);

        string GetStringFromHash(byte[] hash)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                result.Append(hash[i].ToString("X2"));
            }

            return result.ToString();
        }
    }
}
