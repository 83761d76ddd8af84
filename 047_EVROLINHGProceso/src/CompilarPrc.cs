/*
 * Compiles a C# source file into an in-memory assembly with the CodeDOM CSharpCodeProvider.
 * ConstruirEnsambladoArchivo takes a file path and builds a library. It either returns the loaded
 * Assembly or throws one Exception listing every compiler error with its line and column.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Microsoft.CSharp;

using EVROLIN.HG.BD;

namespace EVROLIN.HG.Proceso
{
    public class CompilarPrc : BasePrc
    {
        public CompilarPrc(Motor MotorBD)
            : base(MotorBD)
        {
        }

        public Assembly ConstruirAssemblyArchivo(int CodArchivo)
        {
            Assembly oAssembly;
            string sContenido = "";
            oAssembly = ConstruirEnsambladoArchivo(sContenido);
            return oAssembly;
        }

        public Assembly ConstruirEnsambladoArchivo(string Archivo)
        {


            // Definición de un compilador de código fuente
            CSharpCodeProvider provider = new CSharpCodeProvider();
            ICodeCompiler compiler = provider.CreateCompiler();

            // Parámetros de Compilación
            CompilerParameters cp = new CompilerParameters();
            cp.GenerateExecutable = false;
            // GenerateInMemory keeps the compiled assembly loaded in the current process instead
            // of leaving it on disk as the result; GenerateExecutable false builds a library.
            cp.GenerateInMemory = true;

            // Compilar el Código
            CompilerResults cr = compiler.CompileAssemblyFromFile(cp, Archivo);

            // Analiza Resultado Compilación
            if (cr.Errors.HasErrors)
            {

                // Construir Lista de Errores
                System.Text.StringBuilder sb = new System.Text.StringBuilder("Compiler Errors :\r\n");
                foreach (CompilerError ce in cr.Errors)
                {
                    sb.AppendFormat("Line {0},{1}\t: {2}\n",
                           ce.Line, ce.Column, ce.ErrorText);
                }
                throw new Exception(sb.ToString());
            }
            else
            {
                return cr.CompiledAssembly;
            }
        }
    }
}
