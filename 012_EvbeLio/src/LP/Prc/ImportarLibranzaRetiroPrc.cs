using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.LP.Prc
{
    /// <summary>
    /// Retiro de libranzas desde un archivo cargado (Retirar Libranzas de ImportarDatosFltUC): cada línea trae el código de
    /// la libranza, que pasa a estado R (retirada) en Libranza_TL; un código sin libranza rechaza la línea.
    /// </summary>
    public class ImportarLibranzaRetiroPrc
    {
        private Motor Motor;
        private ImportarArchivoPlano oArchivo;

        public ImportarLibranzaRetiroPrc(Motor Motor)
        {
            this.Motor = Motor;
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            oArchivo.Ejecutar("Retirar Libranzas", Campos =>
            {
                using (IDbConnection cnBD = Motor.CrearConnection())
                using (IDbCommand Comando = Motor.CrearCommand(cnBD))
                {
                    Comando.CommandText = "UPDATE Libranza_TL SET Estado = " + Motor.CrearParam(Comando, "Estado", "R") +
                                          " WHERE CodLibranza = " + Motor.CrearParam(Comando, "CodLibranza", decimal.Parse(Campos[0].Trim()));
                    if (Motor.EjecutarNoQuery(Comando) == 0)
                        throw new ApplicationException("La libranza " + Campos[0].Trim() + " no existe");
                }
            });
        }
    }
}
