/*
 * Holds the game's persistent settings and progress in one lazily created instance backed by
 * PlayerPrefs. The private constructor loads every field from its key, using fixed defaults for
 * absent keys. Each property setter stores its field and then calls Save, which writes every field
 * back and calls PlayerPrefs.Save, so each single assignment flushes the full set. Reset wipes
 * PlayerPrefs and reloads the defaults into memory; they are written back only on the next setter
 * call.
 */
using UnityEngine;

public class Preferences : MonoBehaviour {


    #region properties fields

    private int _checkNewPlayer;
    /// <summary>
    /// Like every property below, setting this rewrites and flushes every stored key, not just this
    /// one, so each of several assignments in a row costs a full save.
    /// </summary>
    public int CheckNewPlayer
    {
        get { return _checkNewPlayer; }
        set
        {
            _checkNewPlayer = value;
            Save();
        }
    }
    /// <summary>
    /// Filled on the first access to Instance and reused afterwards.
    /// </summary>
    private static Preferences _instance;

    /// <summary>
    /// Load replaces this 1 with the stored value, or with 0 when the key is absent.
    /// </summary>
    private int _score = 1;
    public int Score
    {
        get { return _score; }
        set
        {
            _score = value;
            Save();
        }
    }

    private int _level;
    public int Level
    {
        get { return _level; }
        set
        {
            _level = value;
            Save();
        }
    }

    private float _targetGoals;
    public float TargetGoals
    {
        get { return _targetGoals; }
        set
        {
            _targetGoals = value;
            Save();
        }
    }

    private int _highScore;
    public int HighScore
    {
        get { return _highScore; }
        set
        {
            _highScore = value;
            Save();
        }
    }
    private int _goalComplexValue;
    public int GoalComplextValue
    {
        get { return _goalComplexValue; }
        set
        {
            _goalComplexValue = value;
            Save();
        }
    }


    private float _hitForce;
    private float _animationSpeed;
    private float _shootAngle;

    /// <summary>
    /// Non-zero once SavingStartValues has written the initial tuning values; 0 marks a first run.
    /// </summary>
    private int _saveValues;
    public int SaveValues
    {
        get { return _saveValues; }
        set {   _saveValues = value;
            Save();
        }
    }

    private int _currentGoals;
    public int CurrentGoals
    {
        get { return _currentGoals; }
        set
        {
            _currentGoals = value;
            Save();
        }
    }

    /// <summary>
    /// Index read by the selection screen to choose which player model is active.
    /// </summary>
    private int _playerNo;
    public int PlayerNo
    {
        get { return _playerNo; }
        set
        {
            _playerNo = value;
            Save();
        }
    }

    private int _backGroundCount;
    public int BackGroundCount
    {
        get { return _backGroundCount; }
        set
        {
            _backGroundCount = value;
            Save();
        }
    }

    private int _gameOverValue;
    public int GameOverValue
    {
        get { return _gameOverValue; }
        set
        {
            _gameOverValue = value;
            Save();
        }
    }

    /// <summary>
    /// Used elsewhere as an index into sprite and goal-effect arrays, so it must stay within their
    /// bounds.
    /// </summary>
    private int _zooningValue;
    public int ZooningValue
    {
        get { return _zooningValue; }
        set
        {
            _zooningValue = value;
            Save();
        }
    }

    private int _unlockScore;
    public int UnlockScore
    {
        get { return _unlockScore; }
        set
        {
            _unlockScore = value;
            Save();
        }
    }

    private int _tutorial;
    private float _music = 1f;
    private int _vibrate;
    private float _sound;
    private int _perfectCount;

    public float Music
    {
        get { return _music; }
        set
        {
            _music = value;
            Save();
        }
    }

    /// <summary>
    /// Starts at 300 when no key exists; each random unlock raises it by 300.
    /// </summary>
    private int _playerUnlockScore;
    private int _callFocus = 1;
    private string _getUserName;
    private string _profilePhoto;
    private string _fbId;

    public float HitForce
    {
        get { return _hitForce; }
        set
        {
            _hitForce = value;
            Save();
        }
    }

    public float AnimationSpeed
    {
        get { return _animationSpeed; }
        set
        {
            _animationSpeed = value;
            Save();
        }
    }
   
    public float ShootAngle
    {
        get { return _shootAngle; }
        set
        {
            _shootAngle = value;
            Save();
        }
    }

    public int TutorialValue
    {
        get { return _tutorial; }
        set
        {
            _tutorial = value;
            Save();
        }
    }

    public string getUserName
    {
        get { return _getUserName; }
        set
        {
            _getUserName = value;
            Save();
        }
    }

    public string FBID
    {
        get { return _fbId; }
        set
        {
            _fbId = value;
            Save();
        }
    }

    public string getUserImage
    {
        get { return _profilePhoto; }
        set
        {
            _profilePhoto = value;
            Save();
        }
    }

    public int Vibrate
    {
        get { return _vibrate; }
        set
        {
            _vibrate = value;
            Save();
        }
    }

    public float Sound
    {
        get { return _sound; }
        set
        {
            _sound = value;
            Save();
        }
    }

    public int PerfectCount
    {
        get { return _perfectCount; }
        set
        {
            _perfectCount = value;
            Save();
        }
    }
    public int PlayerUnlockScore
    {
        get { return _playerUnlockScore; }
        set
        {
            _playerUnlockScore = value;
            Save();
        }
    }

    public int CallFocus
    {
        get { return _callFocus; }
        set
        {
            _callFocus = value;
            Save();
        }
    }

    #endregion

    #region singleton

    private Preferences()
    {
        Load();
    }

    /// <summary>
    /// Created on first access; every later call returns the same object with its loaded state.
    /// </summary>
    public static Preferences Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Preferences();
            }
            return _instance;
        }
    }

    #endregion

    #region save-load

    /// <summary>
    /// Key strings here must match those in Save exactly; a key that differs reads its default, and
    /// the value stored under the other key is not seen.
    /// </summary>
    private void Load()
    {
        _score = PlayerPrefs.GetInt("Score", 0);
        _level = PlayerPrefs.GetInt("Level", 1);
        _targetGoals = PlayerPrefs.GetFloat("_targetGoals", 0f);
        _highScore = PlayerPrefs.GetInt("HighScore", 0);
        _currentGoals = PlayerPrefs.GetInt("_currentGoals", 0);
        _saveValues = PlayerPrefs.GetInt("SaveValues", 0);
        _playerNo = PlayerPrefs.GetInt("PlayerNo", 0);
        _backGroundCount = PlayerPrefs.GetInt("BackGroundCount", 0);
        _gameOverValue = PlayerPrefs.GetInt("GameOverValue", 0);
        _zooningValue = PlayerPrefs.GetInt("ZooningValue", 0);
        _unlockScore = PlayerPrefs.GetInt("UnlockScore", 0);
        _hitForce = PlayerPrefs.GetFloat("_hitForce", 0f);
        _animationSpeed = PlayerPrefs.GetFloat("_animationSpeed", 0f);
        _shootAngle = PlayerPrefs.GetFloat("_shootAngle", 0f);
        _tutorial = PlayerPrefs.GetInt("_tutorial",0);
        _vibrate = PlayerPrefs.GetInt("_vibrate", 0);
        _sound = PlayerPrefs.GetFloat("_sound", 1);
        _perfectCount = PlayerPrefs.GetInt("_perfectCount", 0);
        _checkNewPlayer = PlayerPrefs.GetInt("_checkNewPlayer", 0);
        _goalComplexValue = PlayerPrefs.GetInt("_goalComplexValue", 0);
        _music = PlayerPrefs.GetFloat("_music", 1);
        _playerUnlockScore = PlayerPrefs.GetInt("_playerUnlockScore", 300);
        _callFocus = PlayerPrefs.GetInt("_callFocus", 1);
        _getUserName = PlayerPrefs.GetString("_getUserName", "Abc");
        // For these two strings the default is the field's current value. That is null on the
        // first load; during Reset the fields still hold their earlier values, so these two keep
        // them in memory although their keys were deleted.
        _profilePhoto = PlayerPrefs.GetString("_profile", _profilePhoto);
        _fbId = PlayerPrefs.GetString("_fbID", _fbId);
    }

    /// <summary>
    /// Writes every field, changed or not, then flushes to disk.
    /// </summary>
    private void Save()
    {
        PlayerPrefs.SetInt("Score", _score);
        PlayerPrefs.SetInt("Level", _level);
        PlayerPrefs.SetFloat("_targetGoals", _targetGoals);
        PlayerPrefs.SetInt("HighScore", _highScore);
        PlayerPrefs.SetInt("_currentGoals", _currentGoals);
        PlayerPrefs.SetInt("SaveValues", _saveValues);
        PlayerPrefs.SetInt("PlayerNo", _playerNo);
        PlayerPrefs.SetInt("BackGroundCount", _backGroundCount);
        PlayerPrefs.SetInt("GameOverValue", _gameOverValue);
        PlayerPrefs.SetInt("ZooningValue", _zooningValue);
        PlayerPrefs.SetInt("UnlockScore", _unlockScore);
        PlayerPrefs.SetFloat("_hitForce", _hitForce);
        PlayerPrefs.SetFloat("_animationSpeed", _animationSpeed);
        PlayerPrefs.SetFloat("_shootAngle", _shootAngle);
        PlayerPrefs.SetInt("_tutorial", _tutorial);
        PlayerPrefs.SetInt("_vibrate", _vibrate);
        PlayerPrefs.SetFloat("_sound", _sound);
        PlayerPrefs.SetInt("_perfectCount", _perfectCount);
        PlayerPrefs.SetInt("_checkNewPlayer", _checkNewPlayer);
        PlayerPrefs.SetInt("_goalComplexValue", _goalComplexValue);
        PlayerPrefs.SetFloat("_music", _music);
        PlayerPrefs.SetInt("_playerUnlockScore", _playerUnlockScore);
        PlayerPrefs.SetInt("_callFocus", _callFocus);
        PlayerPrefs.SetString("_getUserName", _getUserName);
        PlayerPrefs.SetString("_profile", _profilePhoto);
        PlayerPrefs.SetString("_fbID", _fbId);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// DeleteAll removes every PlayerPrefs key of the app, not only these; the reloaded defaults
    /// stay in memory until the next setter saves them.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Load();
    }

    #endregion

}
