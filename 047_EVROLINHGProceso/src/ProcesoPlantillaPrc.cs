/*
 * A sample IProceso that reports its progress through ProcesoEstadoPrc. Inicializar must run
 * first: it checks the execute permission, fixes Valor at 10, serializes the parameters to XML and
 * records state P. Ejecutar then writes one P state per step, with the step number as the
 * percentage, and ends with T at 100.
 */
using System;
using System.Threading;

namespace EVROLIN.HG.Proceso
{
    public class paramProcesoPlantilla //parametros de entrada
    {
        public string Nombre;
        public int Valor;
    }
	public class ProcesoPlantillaPrc : BasePrc, IProceso
    {
        private paramProcesoPlantilla Param;
        private long lCodProceso;
        private ProcesoEstadoPrc prcProcesoEstado;
        private string sParam;

        public ProcesoPlantillaPrc(EVROLIN.HG.BD.Motor Motor): base(Motor)
        {

        }

        /// <summary>
        /// Matches a ParameterizedThreadStart signature; the argument is not used.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }
        public void Ejecutar() //de IProceso
        {
            // With Valor 10 this takes about 100 seconds, reporting percentages 1 through 10
            // before the final 100.
            for (int i = 1; i <= Param.Valor; i++)
            {
                prcProcesoEstado.EstadoSet(lCodProceso, "P", string.Format("Procesando {0} de {1}..{2}", i, Param.Valor, sParam),
                    i, false);
                Thread.Sleep(10000);
            }
            // A T state without EstadoNuevo is routed to CambiarEstadoFinal by ProcesoEstadoPrc.
            prcProcesoEstado.EstadoSet(lCodProceso, "T", "Proceso terminado", 100, false);
        }
        public void Inicializar(long pCodPeticion, string ParamXML) //de IProceso
        {
            Motor.Seguridad.Permiso("ProcesoPlantilla", "E");
            Param = new paramProcesoPlantilla();
            Param.Nombre = "test";
            Param.Valor = 10;
            sParam = Comun.Xml.Serializar(Param); //convierte clase a xml string
            lCodProceso = pCodPeticion; //la guardo para la clase procesoestado, tabla procesoestado
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            prcProcesoEstado.EstadoSet(lCodProceso, "P", "Proceso configurado", 0, false);
        }
    }
}
