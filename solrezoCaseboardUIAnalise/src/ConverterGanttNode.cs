/*
 * Chooses the fill brush for a Gantt chart node in a one-way WPF binding. The bound ObjetoGantt's
 * Status picks the colour only when the converter parameter is "TaskNode". A null value or any
 * other parameter gets #cbf4ff. An exception during conversion is shown in a message box and also
 * falls back to #cbf4ff.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ConverterGanttNode : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#cbf4ff");
                }
                else
                {
                    // A value that is not an ObjetoGantt becomes null here, and the Status reads
                    // below then throw; the catch block turns that into the fallback brush.
                    var objeto = value as ObjetoGantt;


                    // A null parameter also throws here and ends in the catch block, so the
                    // binding has to supply a parameter.
                    if (parameter.Equals("TaskNode"))
                    {
                        // Status checks run top to bottom and the first match wins, so an earlier
                        // check decides a status before any later check can.
                        if (objeto.Status == StatusTarefa.EmEspera)
                        {
                            return (SolidColorBrush)new BrushConverter().ConvertFrom("#d9d9d9");

                        }

                        // FinalizadaComAtraso shares the finished colour with Finalizada, so
                        // lateness is not visible on the node.
                        if (objeto.Status == StatusTarefa.Finalizada || objeto.Status == StatusTarefa.FinalizadaComAtraso)
                        {
                            return (SolidColorBrush)new BrushConverter().ConvertFrom("#abecca");

                        }

                        if (objeto.Status == StatusTarefa.EmDia)
                        {
                            return (SolidColorBrush)new BrushConverter().ConvertFrom("#75baec");
                        }
                        if (objeto.Status == StatusTarefa.EmEspera)
                        {
                            return (SolidColorBrush)new BrushConverter().ConvertFrom("#fdcbcc");
                        }
                        if (objeto.Status == StatusTarefa.Cancelada)
                        {
                            return (SolidColorBrush)new BrushConverter().ConvertFrom("#ffecb2");
                        }
                        if (objeto.Status == StatusTarefa.EmEsperaGateway)
                        {
                            return (SolidColorBrush)new BrushConverter().ConvertFrom("#6c7c96");
                        }
                        if (objeto.Status == StatusTarefa.Pausada)
                        {
                            return Brushes.Tomato;
                        }
                        // Any StatusTarefa value not matched by a check above falls through to
                        // gray.
                        return Brushes.Gray;
                    }
                    else
                        return (SolidColorBrush)new BrushConverter().ConvertFrom("#cbf4ff");
                }
            }
            catch (Exception erro)
            {
                // The error is reported to the user rather than rethrown, so the failing node
                // still gets the fallback colour.
                CbMessageBox.Show(erro.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return (SolidColorBrush)new BrushConverter().ConvertFrom("#cbf4ff");
            }

        }

        /// <summary>
        /// Only source-to-target conversion is supported; a TwoWay or OneWayToSource binding would
        /// hit this exception.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
