using UnityEngine;

public class GunTimer : MonoBehaviour
{

    private bool _iniciar;
    private float _tempoPrivate;
    private bool _sinal;

    // Update is called once per frame
    private void Update()
    {

        if (_iniciar)
        {
            _tempoPrivate -= Time.deltaTime;
            if (_tempoPrivate <= 0)
            {
                _sinal = true;
            }
        }

    }

    //Metodo para iciar o timer
    public void Iniciar(float tempo)
    {
        if (!_iniciar)
        {
            _tempoPrivate = tempo;
            _iniciar = true;
        }
    }

    //Metodo para mander sinal de retorno do tempo
    public bool Sinalizar()
    {
        return _sinal;
    }

    //Metodo para reinsitanciar a timer e esperar o proximo tempo
    public void Reiniciar()
    {
        _iniciar = false;
        _sinal = false;
    }

}
