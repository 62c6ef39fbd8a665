/// <summary>
/// Этот запрос был создан специально для Одноклассников.
/// Но его использование должно распространится и на вторую платформу для
/// которой запрос не будет пустым.
/// На запрос нам отдают список друзей того социального API для которого будет запущена версия нашего проекта
/// Это но не гарантирует. что у вас есть друзья, их еще надо добавить в игру. и тогда у нас появятся данные о них.
/// И второй момент мы о них услышим только если пользователь захочет эту информацию отдать.
/// </summary>
public class GetFriendsRequest : AbstractRequest
{
    public GetFriendsRequest()
    {            
    }

    public override string url
    {
        get { return "integration/getFriends"; }
    }

    public override string Serialize()
    {        
        return "{}";
    }    
}

public class OpponentInfoResponse
{
	public string name;
	public string photo;
	public int rating;
		
	public override string ToString ()
	{
		return string.Format ("Name: {0}, Photo: {1}, Rating: {2}", name, photo, rating);		
	}		
}

public class SyncFriendsResponse
{	
    public string uid;
    public string name;
    public string photo;

}

public class FriendScores
{
    public string uid;
    public long scores;

    public FriendScores(string uid, long scores)
    {
        this.uid = uid;
        this.scores = scores;
    }

    public override string ToString()
    {
        return " UID: " + uid + " SCORE: " + scores;
    }
}
