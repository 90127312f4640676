/*
 * Holds one condition of a visual search over entities and links: the searched object, an
 * attribute, an operator, up to two values, a connective, parentheses and a score. The searched
 * object's name, display name and type are derived from Objeto on each read. The constructor
 * stores the attribute lists it is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace _solrezo.Caseboard.Entities;

/// <summary>
/// One row of a visual search; its setters raise PropertyChanged with the property name.
/// </summary>
[Serializable]
public class PesquisaVisualCondicao : INotifyPropertyChanged
{
    private string _nomeObjeto;
    public Object Objeto { get; set; }
    public Int32 IdCondicao { get; set; }   
    public TipoCondicaoPesquisa Tipo { get; set; }
    /// <summary>
    /// The getter ignores any value set earlier: it rebuilds the name from Objeto's model every
    /// time, checking Entidade before Ligacao and returning empty for null or other types, so the
    /// setter's lasting effect is the notification.
    /// </summary>
    public String NomeObjeto 
    { 
        get 
        {
            if (Objeto == null)
                _nomeObjeto = "";
            else if (Objeto is Entidade)
                _nomeObjeto = ((Entidade)Objeto).EntidadeModelo.Nome;
            else if (Objeto is Ligacao)
                _nomeObjeto = ((Ligacao)Objeto).LigacaoModelo.Nome;
            else
                _nomeObjeto = "";
                 
            return _nomeObjeto;
        } 
        set 
        {
            _nomeObjeto = value;
            NotifyPropertyChanged(nameof(NomeObjeto));
        } 
    }

    private string _nomeExibicaoObjeto;
    /// <summary>
    /// Same rule as NomeObjeto, using the model's display name instead of its internal name.
    /// </summary>
    public String NomeExibicaoObjeto
    {
        get
        {
            if (Objeto == null)
                _nomeExibicaoObjeto = "";
            else if (Objeto is Entidade)
                _nomeExibicaoObjeto = ((Entidade)Objeto).EntidadeModelo.NomeExibicao;
            else if (Objeto is Ligacao)
                _nomeExibicaoObjeto = ((Ligacao)Objeto).LigacaoModelo.NomeExibicao;
            else
                _nomeExibicaoObjeto = "";

            return _nomeExibicaoObjeto;
        }
        set
        {
            _nomeExibicaoObjeto = value;
            NotifyPropertyChanged(nameof(NomeExibicaoObjeto));
        }
    }

    /// <summary>
    /// Gives null both when Objeto is null and when it is neither an Entidade nor a Ligacao.
    /// </summary>
    public Type TipoObjeto
    {
        get
        {
            if (Objeto == null)
                return null;
            else if (Objeto is Entidade)
                return typeof(Entidade);
            else if (Objeto is Ligacao)
                return typeof(Ligacao);
            else
                return null;
        }
    }

    /// <summary>
    /// Objeto must hold a non-null Objeto instance; the direct cast throws InvalidCastException for
    /// other types, and a null reference fails on reading Guid.
    /// </summary>
    public String ObjetoGuid 
    { 
        get 
        {
            return ((Objeto)Objeto).Guid;
        } 
    }

    private Boolean _selecionado;

    public Boolean Selecionado
    {
        get { return _selecionado; }
        set 
        {
            _selecionado = value;
            NotifyPropertyChanged(nameof(Selecionado));
        }
    }

    private string _eOu;

    public String EOu
    {
        get { return _eOu; }
        set 
        { 
            _eOu = value;
            NotifyPropertyChanged(nameof(EOu));
        }
    }

    private string _breParenteses;

    public String AbreParenteses
    {
        get { return _breParenteses; }
        set 
        { 
            _breParenteses = value;
            NotifyPropertyChanged(nameof(AbreParenteses));
        }
    }

    private AtributoModelo _atributo;

    public AtributoModelo Atributo
    {
        get { return _atributo; }
        set 
        { 
            _atributo = value;
            // Sends the property name as the changed property.
            NotifyPropertyChanged(nameof(Atributo));
        }
    }

    /// <summary>
    /// Plain auto-properties: reassigning these lists raises no PropertyChanged.
    /// </summary>
    public List<AtributoModelo> Atributos { get; set; }

    public List<AtributoModelo> AtributosNumericos { get; set; }

    private string _semanticaAtributo;

    public String SemanticaAtributo
    {
        get { return _semanticaAtributo; }
        set 
        { 
            _semanticaAtributo = value;
            NotifyPropertyChanged(nameof(SemanticaAtributo));
        }
    }

    private string _operador;

    public String Operador
    {
        get { return _operador; }
        set 
        { 
            _operador = value;
            NotifyPropertyChanged(nameof(Operador));
        }
    }

    private string _valor1;

    public String Valor1
    {
        get { return _valor1; }
        set 
        { 
            _valor1 = value;
            NotifyPropertyChanged(nameof(Valor1));
        }
    }

    private string _valor2;

    public String Valor2
    {
        get { return _valor2; }
        set 
        { 
            _valor2 = value;
            NotifyPropertyChanged(nameof(Valor2));
        }
    }

    private string _pontuacao;

    public String Pontuacao
    {
        get { return _pontuacao; }
        set 
        { 
            _pontuacao = value;
            NotifyPropertyChanged(nameof(Pontuacao));
        }
    }

    private string _fechaParenteses;

    public String FechaParenteses
    {
        get { return _fechaParenteses; }
        set 
        { 
            _fechaParenteses = value;
            NotifyPropertyChanged(nameof(FechaParenteses));
        }
    }


    /// <summary>
    /// Stores the given list references without copying; Objeto, Atributo and the text fields start
    /// null.
    /// </summary>
    public PesquisaVisualCondicao(List<AtributoModelo> atributos, List<AtributoModelo> atributosNumericos)
    {
        this.Atributos = atributos;
        this.AtributosNumericos = atributosNumericos;
    }
    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// Does nothing when no handler is attached; otherwise passes this instance and the property
    /// name.
    /// </summary>
    private void NotifyPropertyChanged(String info) { 
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(info));
    }

    /// <summary>
    /// Null when no attribute is selected; read straight from Atributo's backing field.
    /// </summary>
    public String NomeExibicaoAtributo 
    { 
        get 
        { 
            return _atributo?.NomeExibicao; 
        }
        
    }


}
