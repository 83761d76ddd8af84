using System;
using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;
using EvbeLio.SO.BD;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de las actividades por zona (Actividades por Zona de ImportarDatosFltUC): cada línea trae el código de la
    /// actividad, la zona y la actividad, que ImportarActividadXZonaBD inserta; la misma actividad en la zona rechaza la línea.
    /// </summary>
    public class ImportarActividadXZonaPrc
    {
        private Motor Motor;
        private ImportarArchivoPlano oArchivo;

        public ImportarActividadXZonaPrc(Motor Motor)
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
            using (ImportarActividadXZonaBD oActividadBD = new ImportarActividadXZonaBD(Motor))
            {
                oArchivo.Ejecutar("Actividades por Zona", Campos =>
                {
                    string sZona = Campos[1].Trim();
                    string sActividad = Campos[2].Trim();
                    if (oActividadBD.ExisteActividadXZona(sZona, sActividad))
                        throw new ApplicationException("La actividad " + sActividad + " ya existe en la zona " + sZona);
                    oActividadBD.Insertar(decimal.Parse(Campos[0].Trim()), sZona, sActividad);
                });
            }
        }
    }
}
