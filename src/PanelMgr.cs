/*
 * Keeps the seven UI panels behind properties and in _panelList, so game-wide calls reach each of
 * them. OnGameClean forwards to each panel in the list, and CloseOtherPanel closes all panels but
 * one, which it opens. The constructor fills the list from the values it just assigned to the
 * properties, so replacing a panel later through a setter does not change the list.
 */
using UnityEngine;
using System.Collections.Generic;
using FenvaNix;

public class PanelMgr {

    private GamingPanel _gamingPanel;
    private MainPanel _mainPanel;
    private PausePanel _pausePanel;
    private DeadPanel _deadPanel;
    private GameOverPanel _gameOverPanel;
    private RatePanel _ratePanel;
    private ShopPanel _shopPanel;

    private List<CBallPanel> _panelList = new List<CBallPanel>();

    public  PanelMgr(GamingPanel gamingPanel, MainPanel mainPanel, PausePanel pausePanel, DeadPanel deadPanel, GameOverPanel gameOverPanel, RatePanel ratePanel, ShopPanel shopPanel) {
        GamingPanel = gamingPanel;
        MainPanel = mainPanel;
        PausePanel = pausePanel;
        DeadPanel = deadPanel;
        GameOverPanel = gameOverPanel;
        RatePanel = ratePanel;
        ShopPanel = shopPanel;

        _panelList.Add(GamingPanel);
        _panelList.Add(MainPanel);
        _panelList.Add(PausePanel);
        _panelList.Add(DeadPanel);
        _panelList.Add(GameOverPanel);
        _panelList.Add(RatePanel);
        _panelList.Add(ShopPanel);
    }

    public void OnGameClean() {
        foreach(CBallPanel panel in _panelList) {
            panel.OnGameClean();
        }
    }

    /// <summary>
    /// Compares each panel with Equals, closes every other panel and calls Open(false) on the
    /// match, so the kept panel ends up open even if it was closed. A panel that is not in the list
    /// just closes all the others.
    /// </summary>
    public void CloseOtherPanel(WPanel exceptPanel) {
        foreach (CBallPanel panel in _panelList) {
            if (!panel.Equals(exceptPanel)) { 
                panel.Close();
            }else {
                panel.Open(false);
            }
        }
    }

    /// <summary>
    /// Each property only reads or writes its backing field.
    /// </summary>
    public GamingPanel GamingPanel {
        get {
            return _gamingPanel;
        }

        set {
            _gamingPanel = value;
        }
    }

    public MainPanel MainPanel {
        get {
            return _mainPanel;
        }

        set {
            _mainPanel = value;
        }
    }

    public PausePanel PausePanel {
        get {
            return _pausePanel;
        }

        set {
            _pausePanel = value;
        }
    }

    public DeadPanel DeadPanel {
        get {
            return _deadPanel;
        }

        set {
            _deadPanel = value;
        }
    }

    public GameOverPanel GameOverPanel {
        get {
            return _gameOverPanel;
        }

        set {
            _gameOverPanel = value;
        }
    }

    public RatePanel RatePanel {
        get {
            return _ratePanel;
        }

        set {
            _ratePanel = value;
        }
    }

    public ShopPanel ShopPanel {
        get {
            return _shopPanel;
        }

        set {
            _shopPanel = value;
        }
    }
}
