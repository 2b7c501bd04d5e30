/*
 * Publishes three kinds of Graph API story through the Facebook SDK. Each one posts a form field
 * whose value is a JSON object with title, description and image. The methods differ only in the
 * request path and the field name, and every response goes to the same callback, which does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MFT_OpenGraphStories : MonoBehaviour
{
    public void PublishStoryLevelPassed()
    {
        var postBody = new WWWForm();
        var storyObject = new Dictionary<string, string>();
        storyObject.Add("title", "title");
        storyObject.Add("description", "description");
        storyObject.Add("image", "image url");
        postBody.AddField("level", JSONUtil.Serialize(storyObject));

        // The post runs asynchronously, and its result reaches _Callback.
        FB.API("/me/mahjongft:complete", Facebook.HttpMethod.POST, _Callback, postBody);
    }

    public void PublishStoryFriendOvertaken()
    {
        var postBody = new WWWForm();
        var storyObject = new Dictionary<string, string>();
        storyObject.Add("title", "title");
        storyObject.Add("description", "description");
        storyObject.Add("image", "image url");
        postBody.AddField("friend", JSONUtil.Serialize(storyObject));

        FB.API("/me/mahjongft:overtake", Facebook.HttpMethod.POST, _Callback, postBody);
    }

    public void PublishStoryHighscoreReached()
    {
        var postBody = new WWWForm();
        var storyObject = new Dictionary<string, string>();
        storyObject.Add("title", "title");
        storyObject.Add("description", "description");
        storyObject.Add("image", "image url");
        postBody.AddField("highscore", JSONUtil.Serialize(storyObject));

        FB.API("/me/mahjongft:reach", Facebook.HttpMethod.POST, _Callback, postBody);
    }

    private void _Callback(FBResult result)
    {
    }
}
