/*
 * The battle's enums. Team i is the team of seat i; RoomType travels to the server as a byte, so
 * Segment must stay 1 (MainPanelController.JoinRoom sends its state as that byte).
 */
public enum Team { RedTeam, BlueTeam }

public enum RoomType { Leisure, Segment, Tutorial }

/// <summary>
/// 英雄状态: 自动, 移动命令, 攻击命令
/// </summary>
public enum State { Auto, Move, Attack }

/// <summary>
/// 攻击特效: 无, 眩晕, 冰冻, 击退, 定身
/// </summary>
public enum AttackEffect { None, Dizziness, Frost, Repel, Set }

public enum DragType { None, Horizontal, Vertical }

public enum AnimStatus { }
