/// <summary>
/// Supplies the Chinese interface strings. getText returns Tx at the given position, which matches
/// the TextLN_Index constant of that value, and returns an empty string for any index outside the
/// array.
/// </summary>
public class TextLN_CN : TextLN {

	private readonly string[] Tx = {"级别","积分","今日赛局","赛局剩余时间","无排名","你是第","目前层高","开始","最后一次赛绩","玩家","赛绩曲线表","你与其他玩家相较","神级","专业级别","中级","菜鸟","关于","能量分","巨人","超人","金钱 x2","磁力石","保护盾牌","能量使用时限","秒","升级","分","分","收看一条广告","最高值","会获得","收看","音乐","给该游戏评分","关注我的 twitter","解锁关卡","需支付","金币","金币不够","好的","层高","时间","你是第","暂停","Game Over","离开","末次解锁关卡","回到起始页","继续从层高","继续游戏","时","分","秒","同步多人游戏 ...","联系中 ...","名","名","名","名","已解锁","比赛结束","分享截图 ^_^'","#UFZ https://share.example/UFZ","进入","无","前一名层高 ","后一名层高 "};

	public TextLN_CN() {

	}

	public override string getText(int index) {
		if (index >= 0 && index < Tx.Length) {
			return Tx[index];
		} else {
			return string.Empty;
		}
	}
}
