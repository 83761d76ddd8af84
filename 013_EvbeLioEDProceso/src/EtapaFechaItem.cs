/*
 * Serializable holder for one stage's code, name and three dates; the constructor sets nothing, so
 * unset dates keep DateTime's default minimum value.
 */
using System;

namespace EvbeLio.ED.Proceso
{
	[Serializable]
	public class EtapaFechaItem
	{

		public decimal CodEtapa { get; set; }
		public string NombreEtapa { get; set; }
		public DateTime FechaInicio { get; set; }
		public DateTime FechaFin { get; set; }
		public DateTime FechaLimite { get; set; }

		// ************************************************ CONSTRUCTOR *************************************************

		public EtapaFechaItem()
        {
        }
    }

}
