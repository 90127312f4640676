namespace _solrezo.Languages {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Icons {

        internal static string Menina_Line_png {
            get {
                return ResourceManager.GetString("Menina_Line.png", resourceCulture);
            }
        }

        internal static string Menina_Mono_png {
            get {
                return ResourceManager.GetString("Menina_Mono.png", resourceCulture);
            }
        }

        internal static string Menino_2D_png {
            get {
                return ResourceManager.GetString("Menino_2D.png", resourceCulture);
            }
        }

        internal static string Menino_3D_png {
            get {
                return ResourceManager.GetString("Menino_3D.png", resourceCulture);
            }
        }

        internal static string Menino_Line_png {
            get {
                return ResourceManager.GetString("Menino_Line.png", resourceCulture);
            }
        }

        internal static string Menino_Mono_png {
            get {
                return ResourceManager.GetString("Menino_Mono.png", resourceCulture);
            }
        }

        internal static string Mercadorias {
            get {
                return ResourceManager.GetString("Mercadorias", resourceCulture);
            }
        }

        internal static string Metralhadora_2D_png {
            get {
                return ResourceManager.GetString("Metralhadora_2D.png", resourceCulture);
            }
        }

        internal static string Metralhadora_3D_png {
            get {
                return ResourceManager.GetString("Metralhadora_3D.png", resourceCulture);
            }
        }

        internal static string Metralhadora_Line_png {
            get {
                return ResourceManager.GetString("Metralhadora_Line.png", resourceCulture);
            }
        }

        internal static string Metralhadora_Mono_png {
            get {
                return ResourceManager.GetString("Metralhadora_Mono.png", resourceCulture);
            }
        }

        internal static string Moeda_2D_png {
            get {
                return ResourceManager.GetString("Moeda_2D.png", resourceCulture);
            }
        }

        internal static string Moeda_3D_png {
            get {
                return ResourceManager.GetString("Moeda_3D.png", resourceCulture);
            }
        }

        internal static string Moeda_Line_png {
            get {
                return ResourceManager.GetString("Moeda_Line.png", resourceCulture);
            }
        }

        internal static string Moeda_Mono_png {
            get {
                return ResourceManager.GetString("Moeda_Mono.png", resourceCulture);
            }
        }

        internal static string Monitor_2D_png {
            get {
                return ResourceManager.GetString("Monitor_2D.png", resourceCulture);
            }
        }

        internal static string Monitor_3D_png {
            get {
                return ResourceManager.GetString("Monitor_3D.png", resourceCulture);
            }
        }

        internal static string Monitor_Line_png {
            get {
                return ResourceManager.GetString("Monitor_Line.png", resourceCulture);
            }
        }

        internal static string Monitor_Mono_png {
            get {
                return ResourceManager.GetString("Monitor_Mono.png", resourceCulture);
            }
        }

        internal static string Motel_2D_png {
            get {
                return ResourceManager.GetString("Motel_2D.png", resourceCulture);
            }
        }

        internal static string Motel_3D_png {
            get {
                return ResourceManager.GetString("Motel_3D.png", resourceCulture);
            }
        }

        internal static string Motel_Line_png {
            get {
                return ResourceManager.GetString("Motel_Line.png", resourceCulture);
            }
        }

        internal static string Motel_Mono_png {
            get {
                return ResourceManager.GetString("Motel_Mono.png", resourceCulture);
            }
        }

        internal static string Moto_2D_png {
            get {
                return ResourceManager.GetString("Moto_2D.png", resourceCulture);
            }
        }

        internal static string Moto_3D_png {
            get {
                return ResourceManager.GetString("Moto_3D.png", resourceCulture);
            }
        }

        internal static string Moto_Line_png {
            get {
                return ResourceManager.GetString("Moto_Line.png", resourceCulture);
            }
        }

        internal static string Moto_Mono_png {
            get {
                return ResourceManager.GetString("Moto_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_2D_png {
            get {
                return ResourceManager.GetString("Mulher_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_3D_png {
            get {
                return ResourceManager.GetString("Mulher_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Bomba_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Bomba_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Bomba_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Bomba_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Bomba_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Bomba_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Bomba_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Bomba_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Chofer_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Chofer_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Chofer_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Chofer_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Chofer_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Chofer_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Chofer_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Chofer_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ciclista_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ciclista_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ciclista_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ciclista_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ciclista_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ciclista_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ciclista_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ciclista_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Comandante_de_Barco_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Comandante_de_Barco_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Comandante_de_Barco_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Comandante_de_Barco_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Comandante_de_Barco_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Comandante_de_Barco_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Comandante_de_Barco_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Comandante_de_Barco_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Conferente_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Conferente_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Conferente_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Conferente_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Conferente_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Conferente_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Conferente_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Conferente_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_DBA_2D_png {
            get {
                return ResourceManager.GetString("Mulher_DBA_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_DBA_3D_png {
            get {
                return ResourceManager.GetString("Mulher_DBA_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_DBA_Line_png {
            get {
                return ResourceManager.GetString("Mulher_DBA_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_DBA_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_DBA_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Fiscal_Portuario_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Fiscal_Portuario_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Fiscal_Portuario_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Fiscal_Portuario_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Fiscal_Portuario_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Fiscal_Portuario_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Fiscal_Portuario_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Fiscal_Portuario_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Guia_Turistico_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Guia_Turistico_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Guia_Turistico_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Guia_Turistico_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Guia_Turistico_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Guia_Turistico_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Guia_Turistico_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Guia_Turistico_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal1_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal1_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal1_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal1_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal1_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal1_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal1_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal1_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal2_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal2_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal2_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal2_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal2_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal2_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Animal2_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Animal2_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Arma_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Arma_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Arma_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Arma_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Arma_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Arma_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Arma_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Arma_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Carro_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Carro_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Carro_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Carro_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Carro_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Carro_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Carro_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Carro_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Cartao_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Cartao_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Cartao_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Cartao_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Cartao_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Cartao_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Cartao_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Cartao_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Carteira_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Carteira_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Carteira_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Carteira_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Carteira_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Carteira_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Carteira_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Carteira_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Casa_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Casa_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Casa_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Casa_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Casa_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Casa_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Casa_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Casa_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Cigarro_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Cigarro_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Cigarro_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Cigarro_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Cigarro_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Cigarro_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Cigarro_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Cigarro_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Computador_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Computador_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Computador_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Computador_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Computador_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Computador_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Computador_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Computador_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Computador1_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Computador1_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Computador1_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Computador1_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Computador1_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Computador1_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Computador1_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Computador1_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Dinheiro_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Dinheiro_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Dinheiro_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Dinheiro_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Dinheiro_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Dinheiro_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Dinheiro_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Dinheiro_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Dinheiro1_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Dinheiro1_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Dinheiro1_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Dinheiro1_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Dinheiro1_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Dinheiro1_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Dinheiro1_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Dinheiro1_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Documento_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Documento_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Documento_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Documento_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Documento_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Documento_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Documento_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Documento_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Droga_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Droga_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Droga_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Droga_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Droga_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Droga_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Droga_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Droga_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Maleta_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Maleta_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Maleta_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Maleta_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Maleta_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Maleta_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Maleta_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Maleta_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Maquininha_de_Cartao_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Maquininha_de_Cartao_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Maquininha_de_Cartao_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Maquininha_de_Cartao_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Maquininha_de_Cartao_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Maquininha_de_Cartao_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Maquininha_de_Cartao_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Maquininha_de_Cartao_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Municao_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Municao_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Municao_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Municao_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Municao_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Municao_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Municao_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Municao_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Pendrive_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Pendrive_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Pendrive_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Pendrive_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Pendrive_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Pendrive_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Ladrao_de_Pendrive_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Ladrao_de_Pendrive_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Maleta_de_Dinheiro_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Maleta_de_Dinheiro_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Maleta_de_Dinheiro_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Maleta_de_Dinheiro_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Maleta_de_Dinheiro_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Maleta_de_Dinheiro_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Maleta_de_Dinheiro_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Maleta_de_Dinheiro_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Motorista_de_Onibus_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Motorista_de_Onibus_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Motorista_de_Onibus_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Motorista_de_Onibus_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Motorista_de_Onibus_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Motorista_de_Onibus_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Motorista_de_Onibus_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Motorista_de_Onibus_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Motorista_de_Trator_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Motorista_de_Trator_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Motorista_de_Trator_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Motorista_de_Trator_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Motorista_de_Trator_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Motorista_de_Trator_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Motorista_de_Trator_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Motorista_de_Trator_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Investigador_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Investigador_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Investigador_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Investigador_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Investigador_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Investigador_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Investigador_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Investigador_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Medico_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Medico_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Medico_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Medico_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Medico_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Medico_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Medico_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Medico_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Policial_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Policial_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Policial_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Policial_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Policial_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Policial_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Perito_Policial_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Perito_Policial_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Piloto_de_Aviao_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Piloto_de_Aviao_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Piloto_de_Aviao_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Piloto_de_Aviao_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Piloto_de_Aviao_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Piloto_de_Aviao_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Piloto_de_Aviao_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Piloto_de_Aviao_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Piloto_de_Helicoptero_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Piloto_de_Helicoptero_2D.png", resourceCulture);
            }
        }

        internal static string Mulher_Piloto_de_Helicoptero_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Piloto_de_Helicoptero_3D.png", resourceCulture);
            }
        }

        internal static string Mulher_Piloto_de_Helicoptero_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Piloto_de_Helicoptero_Line.png", resourceCulture);
            }
        }

        internal static string Mulher_Piloto_de_Helicoptero_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Piloto_de_Helicoptero_Mono.png", resourceCulture);
            }
        }

        internal static string Mulher_Saco_de_Dinheiro_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Saco_de_Dinheiro_2D.png", resourceCulture);
            }
        }
    }
}
