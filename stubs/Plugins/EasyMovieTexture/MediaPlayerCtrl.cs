// Stands in for Easy Movie Texture's MediaPlayerCtrl: a player with no video to show; a loaded movie is ready on the next frame and a played one ends on the frame after.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, STOPPED }

    private MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    private string fileName;
    private bool loading;
    private int seekPosition;

    public void Load(string strFileName)
    {
        fileName = strFileName;
        state = MEDIAPLAYER_STATE.NOT_READY;
        loading = true;
        seekPosition = 0;
    }

    public void Play()
    {
        if (fileName != null && !loading)
        {
            state = MEDIAPLAYER_STATE.PLAYING;
        }
    }

    public void Stop()
    {
        if (state == MEDIAPLAYER_STATE.PLAYING)
        {
            state = MEDIAPLAYER_STATE.STOPPED;
        }
    }

    public void UnLoad()
    {
        fileName = null;
        loading = false;
        state = MEDIAPLAYER_STATE.NOT_READY;
    }

    public MEDIAPLAYER_STATE GetCurrentState()
    {
        return state;
    }

    public int GetSeekPosition()
    {
        return seekPosition;
    }

    public void SeekTo(int iSeek)
    {
        if (fileName != null)
        {
            seekPosition = iSeek;
        }
    }

    private void Update()
    {
        if (loading)
        {
            loading = false;
            state = MEDIAPLAYER_STATE.READY;
        }
        else if (state == MEDIAPLAYER_STATE.PLAYING)
        {
            state = MEDIAPLAYER_STATE.END;
        }
    }
}
