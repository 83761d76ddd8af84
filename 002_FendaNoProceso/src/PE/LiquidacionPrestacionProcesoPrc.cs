using DocumentFormat.OpenXml.Wordprocessing;
using FendaNo.BD;
using FendaNo.BD.PE;
using Microsoft.EntityFrameworkCore;
using System.Collections;

namespace FendaNo.Proceso.PE
{
    public class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        /// <summary>
        /// OPERAND follows a value, so only an operator, ',' or ')' may come next. OPERATOR follows
        /// a binary operator, '(', ',' or a function opening. UNARYOP follows a leading sign.
        /// </summary>
        private enum EnumState
        {
            NONE, OPERAND, OPERATOR, UNARYOP, FUNCTION
        }

        private const char PREFIJO_SYMBOL = '~';
        private const char PREFIJO_FUNCION = '@';
        private const char PREFIJO_CADENA = '^';

        const char UNARY_NEG = ':';				// Corresponde a '-'
        const string UNARY_NEG_STR = ":";

        private readonly LiquidacionPrestacionProcesoBD _liquidacionPrestacionProcesoBD;

        /// <summary>
        /// Set on every failure and never cleared by this class.
        /// </summary>
        public string m_sErrMsg { get; set; }

        public LiquidacionPrestacionProcesoPrc(Motor motor) : base(motor)
        {
            _liquidacionPrestacionProcesoBD = new LiquidacionPrestacionProcesoBD(motor);
        }

        // Devuelve el nivel de precedencia de un operador o un paréntesis
        private int GetPrecedence(string ch)
        {
            // Unary minus binds tighter than '^', so "-2^2" gives "2 : 2 ^", that is (-2)^2.
            if (ch == UNARY_NEG_STR)
            {
                return 35;
            }
            else if (ch == "*" || ch == "/" || ch == "^")
            {
                return 30;
            }
            else if (ch == "+" || ch == "-")
            {
                return 25;
            }
            else if (ch == "<" || ch == ">" || ch == "<=" || ch == ">=" || ch == "<>" || ch == "=")
            {
                return 20;
            }
            else if (ch == "&" || ch == "|")
            {
                return 15;
            }
            else if (ch == ",")
            {
                return 10;
            }
            else if (ch == "(")
            {
                // '(' at 5, ',' markers at 10 and function tokens at 0 all rank below every
                // operator. Operator popping therefore always stops at them.
                return 5;                    // Habrá mayor precedencia una vez que el paréntesis esté en la pila
            }
            return 0;
        }

        // Indica si un caracter es válido como parte de un token simbólico
        private bool IsSymbolChar(char c)
        {
            if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || "Ñ0123456789_.".IndexOf(c) >= 0) return true;
            return false;
        }

        // Obtiene el número de parámetros de una función
        private int iNumParam(string funcion)
        {
            // The name is lowercased for the lookup. Callers treat -1 as an unsupported function
            // and 0 as a function written with empty parentheses.
            return _liquidacionPrestacionProcesoBD.INumeroParametros(funcion.ToLower());
        }

        // Convierte una expresión de una expresión infija a notación postfix
        // El resultado se deja en la cadena de salida; 
        // Devuelve la posición del token que detuvo el análisis o 0 en caso de llegar al final
        public int InfixToPostfix( string sExpression,  ref string sBuffer)
        {
            int i;						// Contador para el bucle principal
            int iParamFunct;			// Número de parámetros de la función
            string token;				// Token	
            char c;						// Caracter en curso
            int parenT = 0;				// Para contar los paréntesis
            EnumState estadoActual;		// Estado actual del parser


            // 30 is only the initial capacity; the stack grows as needed.
            Stack stack = new Stack(30); // Para almacenar operadores, paréntesis y funciones
            estadoActual = EnumState.NONE;
            parenT = 0;
            i = 0;
            while (i < sExpression.Length) 		// Lectura carácter a carácter de la expresión
            {
                c = sExpression[i];		// C tiene el caracter en curso
                // Manejo de paréntesis 
                if (c == '(')
                {
                    if (estadoActual == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }
                    // The sign already on the stack applies to the whole group. Switching to
                    // OPERATOR lets the group start with its own sign, as in "-(-a)".
                    if (estadoActual == EnumState.UNARYOP)
                        estadoActual = EnumState.OPERATOR;
                    stack.Push(c.ToString());
                    parenT = parenT + 1; 			// Incrementa conteo para chequeo posterior
                }
                else if (c == ')') 				// Posible fin de lo buscado
                {
                    // An operand must come right before ')', so "()" and a parameterized function
                    // called with no arguments fail here.
                    if (estadoActual != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return i;
                    }
                    if (parenT == 0)
                    {
                        m_sErrMsg = "Paréntesis derecho sin correspondiente izquierdo";
                        return i;
                    }
                    // Popping stops at a '(' (discarded) or at a function token, whose own '(' was
                    // never pushed.
                    token = (string)stack.Pop();
                    while (token != "(" && token[0]!=PREFIJO_FUNCION)
                    {
                        // A leftover ',' marker means fewer arguments than the database count for
                        // the function.
                        if (token == ",")
                        {
                            m_sErrMsg = "Faltan parámetros ";
                            return i;
                        }
                        sBuffer += token + " ";		// Operadores en el pila a la cadena de salida
                        token = (string)stack.Pop();
                    }
                    if (token[0] == PREFIJO_FUNCION)
                        sBuffer += token + " ";			// Función en el tope de la pila a la cadena de salida junto con el número de parámetros
                    parenT--;					// Conteo de paréntesis restaurado
                }
                else if (c == '\"')
                {                    // Chequeo de operadores y operandos
                    if (estadoActual == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }
                    // Spaces and the three prefix characters are dropped from the literal so it
                    // stays one output item. "a b" becomes "^ab".
                    token = PREFIJO_CADENA.ToString();
                    i++;
                    if (i >= sExpression.Length)
                    {
                        m_sErrMsg = "Se espera \"";
                        return i;
                    }
                    c = sExpression[i];
                    while (c != '\"')
                    {
                        if (c != PREFIJO_SYMBOL && c != PREFIJO_FUNCION && c != PREFIJO_CADENA && c != ' ')
                        {
                            token += c;
                        }
                        i++;
                        if (i >= sExpression.Length)
                        {
                            m_sErrMsg = "Se espera \"";
                            return i;
                        }
                        c = sExpression[i];
                    }
                    sBuffer += token + " ";
                    estadoActual = EnumState.OPERAND;
                }
                else if (c == '<' || c == '>' || c == '=' || c == '&' || c == '|') 	// Operador relacional
                {
                    if (estadoActual != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return i;
                    }
                    token = c.ToString();		// Always stored in string form
                    // Only "<>", "<=" and ">=" are merged into one token; "=<" stays two
                    // operators.
                    if (i + 1 < sExpression.Length)
                    {
                        c = sExpression[i + 1];
                        if ((token[0] == '<' && (c == '>' || c == '=')) || (token[0] == '>' && c == '='))
                        {
                            token += c;
                            i = i + 1;
                        }
                    }

                    while (stack.Count > 0)
                    {
                        // Equal precedence also pops, so all binary operators, '^' included, are
                        // left-associative. "2^3^2" gives "2 3 ^ 2 ^".
                        if (GetPrecedence((string)stack.Peek()) < GetPrecedence(token)) break;
                        sBuffer += stack.Pop() + " ";
                    }
                    stack.Push(token);
                    estadoActual = EnumState.OPERATOR;
                }
                else if (c == '+' || c == '-' || c == '*' || c == '/' || c == '^') 	// Operador binario
                {
                    if (estadoActual == EnumState.OPERAND)
                    {
                        while (stack.Count > 0) 			// Saca operadores de prioridad superior o igual a la del actual
                        {
                            if (GetPrecedence((string)stack.Peek()) < GetPrecedence(c.ToString())) break;
                            sBuffer += stack.Pop() + " ";
                        }
                        stack.Push(c.ToString());
                        estadoActual = EnumState.OPERATOR;
                    }
                    else if (estadoActual == EnumState.UNARYOP)
                    {
                        m_sErrMsg = "Se espera operando";
                        return i;
                    }
                    else
                    {
                        // Only '-' and '+' may be unary. Unary '+' emits nothing, and a second
                        // sign in a row is rejected above.
                        if (c == '-') 				// Menos unario
                        {
                            stack.Push(UNARY_NEG.ToString());
                            estadoActual = EnumState.UNARYOP;
                        }
                        else if (c == '+') 			// Más unario                        
                        {
                            estadoActual = EnumState.UNARYOP; 	// Sin operación real en este caso
                        }
                        else
                        {
                            m_sErrMsg = "Se espera operando";
                            return i;
                        }
                    }
                }
                else if (c >= '0' && c <= '9') 	// Nro. Operando = s/blancos o simbólico o literal
                {
                    if (estadoActual == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }

                    token = "";
                    var contadorPunto = false;


                    // A number starts with a digit and may hold one '.', so "1." is accepted.
                    while (!(c < '0' || c > '9') || c == '.') 	// Adiciona al operando en curso
                    {
                        if (c == '.')
                        {
                            if (contadorPunto)
                            {
                                m_sErrMsg = "Operando contiene múltiples puntos decimales";
                                return i;
                            }
                            contadorPunto = true;
                        }

                        token = $"{token}{c}";
                        i++;
                        if (i >= sExpression.Length) break;
                        c = sExpression[i];
                    }
                    // Steps back one place because the shared i++ at the loop end would otherwise
                    // skip the character that stopped the number.
                    i--; 				// La función es llamada al fnal una vez que se lee un caracter
                    if (token == ".")
                    {
                        m_sErrMsg = "Operando inválido";
                        return i;
                    }

                    sBuffer += token + " ";
                    estadoActual = EnumState.OPERAND;
                }
                else if (c <= ' ') 		// Ignora este caracter
                {
                    // Every character up to ' ', control characters included, counts as
                    // whitespace, and a whole run is consumed here.
                    while (i < sExpression.Length - 1 && sExpression[i + 1] <= ' ')
                    {
                        i = i + 1;
                    }
                }
                else if (c == ',')
                {
                    if (estadoActual != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return i;
                    }
                    if (stack.Count == 0)
                    {
                        m_sErrMsg = "Caracter no valido";
                        return i;
                    }
                    // Pops the current argument's operators up to its ',' marker. Reaching '(' or
                    // a function first means more arguments than declared.
                    token = (string)stack.Pop();
                    while (token != ",")
                    {
                        if (token[0] == PREFIJO_FUNCION || token[0] == '(')
                        {
                            m_sErrMsg = "Muchos Parametros funcion o falta funcion " + token.Substring(1);
                            return i;
                        }

                        sBuffer += token + " ";
                        if (stack.Count == 0)
                        {
                            m_sErrMsg = "Caracter no valido";
                            return i;
                        }
                        token = (string)stack.Pop();
                    }

                    estadoActual = EnumState.OPERATOR;
                }
                else if (c >='A' && c <='Z' || c>='a' && c <='z') 	// Nombre variable o función
                {
                    if (estadoActual == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }

                    // Names start with an ASCII letter and continue with letters, digits, 'Ñ', '_'
                    // or '.'.
                    token = c.ToString();					// Leer nombre
                    i++;
                    if (i < sExpression.Length)
                    {
                        c = sExpression[i];
                        while (IsSymbolChar(c))
                        {
                            token += c;
                            i++;
                            if (i >= sExpression.Length)
                                break;
                            c = sExpression[i];
                        }
                    }
                    // Only plain spaces may stand between a name and '(' for it to count as a
                    // function call.
                    while (c == ' ')					// Saltar blancos
                    {
                        i++;
                        if (i >= sExpression.Length) break;
                        c = sExpression[i];
                    }
                    if (c == '(') 						// Es función 
                    {
                        // Each function occurrence triggers its own database lookup.
                        iParamFunct = iNumParam(token); 	// Chequear nro. Parámetros válidos
                        if (iParamFunct == -1)
                        {
                            m_sErrMsg = "Función " + token + " no soportada";
                            return i;
                        }

                        token = PREFIJO_FUNCION + token;
                        // A zero-parameter function must be followed by '(' and ')' with only
                        // whitespace between. It is emitted at once as an operand, and the final
                        // i++ skips the ')'.
                        if (iParamFunct == 0)
                        {// Si no hay parámetros saltar los dos ()
                            i++;
                            if (i < sExpression.Length)
                            {
                                c = sExpression[i];
                                while (c <= ' ')
                                {
                                    i++;
                                    if (i >= sExpression.Length)
                                        break;
                                    c = sExpression[i];
                                }
                            }
                            if (c == ')')
                            {
                                sBuffer += token + " ";
                                estadoActual = EnumState.OPERAND;
                            }
                            else
                            {
                                m_sErrMsg = "Se espera )";
                                return i;
                            }
                        }
                        else 	// Se mete en la pila para procesarse cuando se 
                        {				// encuentre el primer paréntesis
                            // The function's '(' is counted but not pushed; the function token
                            // takes its place when ')' arrives.
                            parenT++;		// Incrementar el conteo de paréntesis
                            stack.Push(token);	// La función va a la pila
                            estadoActual = EnumState.OPERATOR;
                            // n-1 ',' markers are pushed, and each comma in the input consumes
                            // one. A three-parameter function leaves two markers.
                            for (var intFun = 1; intFun < iParamFunct; intFun++)	// Poner las comas en la pila (para manejar muchos parámetros)
                                stack.Push(",");
                        }
                    }
                    else 		// Variable
                    {
                        sBuffer += PREFIJO_SYMBOL + token + " ";
                        estadoActual = EnumState.OPERAND;
                        // Steps back so the shared i++ lands on the first character after the
                        // name.
                        i--;		// Dejar just en el último símbolo
                    }
                }
                else 			// Caracter desconocido
                {
                    m_sErrMsg = "Caracter no esperado";
                    return i;
                }
                i++; 				// Bloque final de incremento
            }                      // While

            // Revisión final: se está esperando operando pero no hay

            if (estadoActual == EnumState.OPERATOR || estadoActual == EnumState.UNARYOP)
            {
                m_sErrMsg = "Se espera operando";
                return i;
            }

            // Revisión final: todavía quedan paréntesis por cerrar

            if (parenT > 0)
            {
                m_sErrMsg = "Se espera )";
                return i;
            }

            // Chequeo de expresión terminada
            while (stack.Count > 0)
                sBuffer += stack.Pop() + " ";  // Operadores en el pila van a la cadena de salida

            // 0 means the whole expression was converted and the stack was emptied into sBuffer.
            return 0;
        }
    }
}
